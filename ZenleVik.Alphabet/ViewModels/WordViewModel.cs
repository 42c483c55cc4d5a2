/*
 * Wraps a Word for binding. IsSelectedForUse reads and writes straight through to the wrapped Word
 * and raises change notification, so the flag itself lives on the domain object.
 */
using ZenleVik.Alphabet.Domain;
using Caliburn.Micro;

namespace ZenleVik.Alphabet.ViewModels
{
    public class WordViewModel : PropertyChangedBase
    {
        private Word word;

        public WordViewModel(Word word)
        {
            this.word = word;
        }

        public Word Word
        {
            get { return word; }
            set
            {
                word = value;
                NotifyOfPropertyChange(() => Word);
            }
        }
        
        /// <summary>
        /// Replacing Word changes what this reads but raises no notification for it. A null Word
        /// makes access throw.
        /// </summary>
        public bool IsSelectedForUse
        {
            get { return word.IsSelectedForUse; }
            set
            {
                word.IsSelectedForUse = value;
                NotifyOfPropertyChange(() => IsSelectedForUse);
            }
        }
    }
}
