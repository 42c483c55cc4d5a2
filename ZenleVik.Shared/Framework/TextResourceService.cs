/*
 * Looks up a string resource in the running WPF application; a missing or non-string resource
 * gives null, and no application gives a fixed error text.
 */
using System.Windows;

namespace ZenleVik.Shared.Framework
{
    using Application = System.Windows.Application;

    public class TextResourceService
    {
        public static string GetResourceString(string key)
        {
            if (Application.Current != null)
            {
                return Application.Current.TryFindResource(key) as string;
            }

            return "Error - no current application";
        }
    }
}
