/*
 * Serializable pair of a view name and its description.
 */
using System;

namespace ZenleVik.Shared.Classes
{
    [Serializable]
    public class HelperHint
    {
        public string ViewName { get; set; }
        public string ViewDescription { get; set; }
    }
}
