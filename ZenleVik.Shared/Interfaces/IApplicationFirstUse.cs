using System;

namespace ZenleVik.Shared.Interfaces
{
    /// <summary>
    /// When the application was first used; null until then.
    /// </summary>
    public interface IApplicationFirstUse
    {
        DateTime? FirstUseOfApp { get; set; }
    }
}
