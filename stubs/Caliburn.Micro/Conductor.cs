// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
namespace Caliburn.Micro
{
    /// <summary>
    /// A screen that shows one item at a time (AppViewModel shows every screen this way). The view
    /// shows ActiveItem through a ContentControl named ActiveItem.
    /// </summary>
    public class Conductor<T> : Screen where T : class
    {
        private T activeItem;

        public T ActiveItem
        {
            get { return activeItem; }
        }

        /// <summary>
        /// Deactivates and closes the previous item, then makes item the active one, activating it
        /// when this conductor is active, and raises PropertyChanged so the view shows it.
        /// </summary>
        public virtual void ActivateItem(T item)
        {
            var previous = activeItem as Screen;
            if (previous != null)
            {
                previous.Deactivate(true);
            }

            activeItem = item;

            if (IsActive)
            {
                ActivateChild(item);
            }

            NotifyOfPropertyChange("ActiveItem");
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
