// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    /// <summary>
    /// Finds a model's view: the type named like the model with "ViewModels" → "Views" and
    /// "ViewModel" → "View", looked up in every loaded assembly
    /// (ZenleVik.Alphabet.ViewModels.MainMenuViewModel → ZenleVik.Alphabet.Views.MainMenuView).
    /// </summary>
    internal static class ViewLocator
    {
        private static readonly Dictionary<Type, Type> ViewTypes = new Dictionary<Type, Type>();

        public static string ViewTypeName(Type modelType)
        {
            return modelType.FullName.Replace("ViewModels", "Views").Replace("ViewModel", "View");
        }

        /// <summary>A new instance of the model's view type; null (logged) when there is none.</summary>
        public static UIElement LocateForModel(object model)
        {
            var viewType = FindViewType(model.GetType());
            if (viewType == null)
            {
                LogManager.GetLog(typeof(ViewLocator)).Warn("No view {0} found for {1}.", ViewTypeName(model.GetType()), model.GetType().FullName);
                return null;
            }

            return (UIElement)Activator.CreateInstance(viewType);
        }

        /// <summary>What is shown in place of a view that can't be found.</summary>
        public static UIElement MissingView(object model)
        {
            return new TextBlock { Text = "Cannot find a view for " + model.GetType().FullName + "." };
        }

        private static Type FindViewType(Type modelType)
        {
            lock (ViewTypes)
            {
                Type viewType;
                if (ViewTypes.TryGetValue(modelType, out viewType))
                {
                    return viewType;
                }

                var name = ViewTypeName(modelType);
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var candidate = assembly.GetType(name, false);
                    if (candidate != null && !candidate.IsAbstract && typeof(UIElement).IsAssignableFrom(candidate))
                    {
                        // Only found types are remembered: an assembly loaded later may still hold one.
                        ViewTypes[modelType] = candidate;
                        return candidate;
                    }
                }

                return null;
            }
        }
    }
}
