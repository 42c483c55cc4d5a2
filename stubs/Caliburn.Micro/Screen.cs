// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Collections.Generic;

namespace Caliburn.Micro
{
    public class DeactivationEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A view model with a lifecycle: initialised once on first activation, activated and
    /// deactivated by its conductor or the window manager, told when its bound view has loaded, and
    /// able to close the window that shows it. Holds no WPF type, so it loads without WPF; the
    /// window work is done by WindowManager.
    /// </summary>
    public class Screen : PropertyChangedBase
    {
        private static readonly object DefaultContext = new object();
        private readonly Dictionary<object, object> views = new Dictionary<object, object>();
        private string displayName;
        private bool isActive;
        private bool isInitialized;

        public Screen()
        {
            displayName = GetType().FullName;
        }

        public event EventHandler<DeactivationEventArgs> Deactivated;

        public virtual string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyOfPropertyChange("DisplayName");
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            private set
            {
                isActive = value;
                NotifyOfPropertyChange("IsActive");
            }
        }

        /// <summary>The window WindowManager opened for this screen, while it is open.</summary>
        internal object HostWindow { get; set; }

        internal bool HostIsDialog { get; set; }

        /// <summary>The view bound to this screen for the context (null: the default view).</summary>
        public virtual object GetView(object context = null)
        {
            object view;
            return views.TryGetValue(context ?? DefaultContext, out view) ? view : null;
        }

        /// <summary>Closes the window WindowManager opened for this screen, as a dialog with the given result.</summary>
        public virtual void TryClose(bool? dialogResult = null)
        {
            WindowManager.CloseHost(HostWindow, HostIsDialog, dialogResult);
        }

        internal void Activate()
        {
            if (IsActive)
            {
                return;
            }

            if (!isInitialized)
            {
                isInitialized = true;
                OnInitialize();
            }

            IsActive = true;
            OnActivate();
        }

        internal void Deactivate(bool close)
        {
            if (!IsActive)
            {
                return;
            }

            IsActive = false;
            OnDeactivate(close);

            var handler = Deactivated;
            if (handler != null)
            {
                handler(this, new DeactivationEventArgs());
            }

            if (close)
            {
                // A closed screen lets go of its views; shown again, it gets new ones.
                views.Clear();
            }
        }

        internal void AttachView(object view, object context)
        {
            views[context ?? DefaultContext] = view;
        }

        internal void ViewLoaded(object view)
        {
            OnViewLoaded(view);
        }

        /// <summary>Called once, on the first activation.</summary>
        protected virtual void OnInitialize()
        {
            LogManager.GetLog(GetType()).Info("Initialised {0}.", DisplayName);
        }

        protected virtual void OnActivate()
        {
            LogManager.GetLog(GetType()).Info("Activated {0}.", DisplayName);
        }

        protected virtual void OnDeactivate(bool close)
        {
            LogManager.GetLog(GetType()).Info(close ? "Closed {0}." : "Deactivated {0}.", DisplayName);
        }

        /// <summary>Called when a view bound to this screen raises Loaded.</summary>
        protected virtual void OnViewLoaded(object view)
        {
            LogManager.GetLog(GetType()).Info("View {0} loaded for {1}.", view == null ? "(none)" : view.GetType().Name, DisplayName);
        }
    }
}
