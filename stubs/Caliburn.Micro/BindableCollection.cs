// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Caliburn.Micro
{
    /// <summary>
    /// An ObservableCollection whose changes are made on the UI thread, synchronously: a background
    /// task can Add and read Count straight after (SetupWordsViewModel does). Without a WPF
    /// Application the change is made directly on the calling thread.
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

        protected override void SetItem(int index, T item)
        {
            UiThread.Run(() => base.SetItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            UiThread.Run(() => base.RemoveItem(index));
        }

        protected override void ClearItems()
        {
            UiThread.Run(() => base.ClearItems());
        }
    }
}
