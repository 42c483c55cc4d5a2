/*
 * Holds the bindable state of one letter item: its text, whether it has been correctly selected
 * and whether it is disabled, each raising a change notification when set. It derives from
 * PropertyChangedBase directly, so it has no ShowHomeButton flag.
 */
using Caliburn.Micro;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public class CheckLetterViewModel : PropertyChangedBase
    {
        private string letter;
        private bool hasBeenCorrectlySelected;
        private bool isDisabled;

        /// <summary>
        /// Items start enabled unless isDisabled is passed as true, and HasBeenCorrectlySelected
        /// starts false.
        /// </summary>
        public CheckLetterViewModel(string letter, bool isDisabled = false)
        {
            Letter = letter;
            IsDisabled = isDisabled;
        }

        public string Letter
        {
            get { return letter; }
            set
            {
                letter = value;
                NotifyOfPropertyChange(() => Letter);
            }
        }

        public bool HasBeenCorrectlySelected
        {
            get { return hasBeenCorrectlySelected; }
            set
            {
                hasBeenCorrectlySelected = value;
                NotifyOfPropertyChange(() => HasBeenCorrectlySelected);
            }
        }

        public bool IsDisabled
        {
            get { return isDisabled; }
            set
            {
                isDisabled = value;
                NotifyOfPropertyChange(() => IsDisabled);
            }
        }
    }
}
