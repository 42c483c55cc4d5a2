/*
 * Backs the sing screen: it supplies the alphabet as one-character strings for the letter items
 * and republishes each key-up as a GoToLetterMessage, which the sing view handles.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Alphabet.Framework;
using ZenleVik.Shared.Framework;
using System.Windows.Input;

namespace ZenleVik.Alphabet.ViewModels
{
    public class SingStatViewModel : AlphabetViewModel
    {
        private GeneralOptions generalOptions;
        private string alphabet = TextResourceService.GetResourceString("AlphabetString");

        public SingStatViewModel(GeneralOptions generalOptions)
        {
            ShowHomeButton = true;
            this.generalOptions = generalOptions;
        }

        public string[] Alphabet
        {
            get
            {
                // Each character becomes its own item, so the space inserted after U adds one
                // blank item. The case follows the SingUseUpperCase option.
                string s = alphabet.Replace("U", "U ");

                if (!generalOptions.SingUseUpperCase)
                {
                    s = s.ToLower();
                }

                return s.Select(x => x.ToString()).ToArray();
            }
        }

        public override void KeyUp(Key key)
        {
            base.KeyUp(key);

            // The key name is sent as it is; for Key.D1 it is "D1", which the view rejects because
            // it is not a single letter.
            EventAggregator.Publish(new GoToLetterMessage(key.ToString()));
        }
    }
}
