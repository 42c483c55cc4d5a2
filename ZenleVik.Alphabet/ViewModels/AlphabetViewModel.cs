/*
 * Common base for the alphabet screens, adding a ShowHomeButton flag that raises a change
 * notification on every set so bound views update.
 */
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public abstract class AlphabetViewModel : BaseViewModel
    {
        private bool showHomeButton;

        public bool ShowHomeButton
        {
            get { return showHomeButton; }
            set
            {
                showHomeButton = value;
                NotifyOfPropertyChange(() => ShowHomeButton);
            }
        }
    }
}
