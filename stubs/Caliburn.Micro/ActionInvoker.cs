// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds and calls a model's action method with arguments of its parameter types, consulting a
    /// bool Can&lt;Name&gt; property first when there is one.
    /// </summary>
    internal static class ActionInvoker
    {
        /// <summary>A public instance method of that name that takes argumentCount arguments.</summary>
        public static MethodInfo FindMethod(Type type, string name, int argumentCount)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argumentCount);
        }

        /// <summary>The most derived public instance property of that name.</summary>
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }

            return null;
        }

        public static void Invoke(object target, MethodInfo method, object[] arguments)
        {
            var guard = FindProperty(target.GetType(), "Can" + method.Name);
            if (guard != null && guard.PropertyType == typeof(bool) && guard.CanRead && !(bool)guard.GetValue(target, null))
            {
                return;
            }

            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
