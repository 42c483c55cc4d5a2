// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds and calls a model's action method: arguments converted to the parameter types, missing
    /// optional parameters given their defaults, and a bool Can&lt;Name&gt; property, when present,
    /// consulted first.
    /// </summary>
    internal static class ActionInvoker
    {
        /// <summary>A public instance method of that name that can take argumentCount arguments.</summary>
        public static MethodInfo FindMethod(Type type, string name, int argumentCount)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.Name == name && !x.IsGenericMethodDefinition)
                .Where(x => x.GetParameters().Length >= argumentCount && x.GetParameters().Skip(argumentCount).All(p => p.IsOptional))
                .OrderBy(x => x.GetParameters().Length)
                .FirstOrDefault();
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

            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                values[i] = i < arguments.Length ? ConvertTo(arguments[i], parameters[i].ParameterType)
                    : parameters[i].HasDefaultValue ? parameters[i].DefaultValue : Type.Missing;
            }

            try
            {
                method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }

            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
