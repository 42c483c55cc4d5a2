// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
namespace Caliburn.Micro
{
    /// <summary>
    /// A screen that shows one item at a time (AppViewModel shows every screen this way). The view
    /// shows ActiveItem through a ContentControl named ActiveItem.
    /// </summary>
    public class Conductor<T> : Screen, IConductor where T : class
    {
        private T activeItem;

        public T ActiveItem
        {
            get { return activeItem; }
            set { ActivateItem(value); }
        }

        /// <summary>
        /// Deactivates and closes the previous item, then makes item the active one, activating it
        /// when this conductor is active, and raises PropertyChanged so the view shows it.
        /// </summary>
        public virtual void ActivateItem(T item)
        {
            if (item != null && ReferenceEquals(item, activeItem))
            {
                if (IsActive)
                {
                    ActivateChild(item);
                }

                return;
            }

            var previous = activeItem as Screen;
            if (previous != null)
            {
                previous.Deactivate(true);
                if (ReferenceEquals(previous.Parent, this))
                {
                    previous.Parent = null;
                }
            }

            activeItem = item;

            var screen = item as Screen;
            if (screen != null)
            {
                screen.Parent = this;
            }

            if (IsActive)
            {
                ActivateChild(item);
            }

            NotifyOfPropertyChange("ActiveItem");
        }

        void IConductor.CloseItem(object item)
        {
            if (item != null && ReferenceEquals(item, activeItem))
            {
                ActivateItem(null);
            }
            else
            {
                LogManager.GetLog(GetType()).Warn("{0} was asked to close {1}, which is not its active item.", DisplayName, item);
            }
        }

        protected override void OnActivate()
        {
            ActivateChild(activeItem);
            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            var screen = activeItem as Screen;
            if (screen != null)
            {
                screen.Deactivate(close);
            }

            base.OnDeactivate(close);
        }

        private static void ActivateChild(T item)
        {
            var screen = item as Screen;
            if (screen != null)
            {
                screen.Activate();
            }
        }
    }
}
