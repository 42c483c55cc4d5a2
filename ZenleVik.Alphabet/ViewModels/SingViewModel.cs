/*
 * Supplies a letter list and key handling: Alphabet splits the resource alphabet into one-letter
 * strings, lower-cased unless SingUseUpperCase is set, and each key release publishes a
 * GoToLetterMessage carrying the key's name.
 */
namespace ZenleVik.Alphabet.ViewModels
{
    using System.Linq;
    using System.Windows.Input;

    using ZenleVik.Alphabet.Application.Options;
    using ZenleVik.Alphabet.Framework;
    using ZenleVik.Shared.Framework;

    public class SingViewModel : AlphabetViewModel
    {
        private GeneralOptions generalOptions;

        private string alphabet = TextResourceService.GetResourceString("AlphabetString");

        public SingViewModel(GeneralOptions generalOptions)
        {
            this.ShowHomeButton = true;
            this.generalOptions = generalOptions;
        }

        public string[] Alphabet
        {
            get
            {
                var alpha = this.alphabet;
                // The option is read on every get, so a change takes effect the next time Alphabet
                // is read.
                if (!this.generalOptions.SingUseUpperCase)
                {
                    alpha = this.alphabet.ToLower();
                }

                return alpha.Select(x => x.ToString()).ToArray();
            }
        }

        public override void KeyUp(Key key)
        {
            base.KeyUp(key);
            this.EventAggregator.Publish(new GoToLetterMessage(key.ToString()));
        }
    }
}
