// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Caliburn.Micro
{
    /// <summary>
    /// An ObservableCollection whose items are added on the UI thread, synchronously: a background
    /// task can Add and read Count straight after (SetupWordsViewModel does).
    /// </summary>
    public class BindableCollection<T> : ObservableCollection<T>
    {
        public BindableCollection()
        {
        }

        public BindableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        protected override void InsertItem(int index, T item)
        {
            // An append computed off the UI thread is re-targeted at the end it finds there.
            var append = index == Count;
            UiThread.Run(() => base.InsertItem(append ? Count : index, item));
        }
    }
}
