/*
 * Backs the About screen: it hides the home button, shows the registered user name and returns to
 * the options screen through Back.
 */
using System.Windows.Controls;
using Caliburn.Micro;
using ZenleVik.Alphabet.Application;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public class AboutViewModel : AlphabetViewModel
    {
        public AboutViewModel(AlphabetApplication alphabetApplication)
        {
            ShowHomeButton = false;
            
            AlphabetApplication = alphabetApplication;
        }

        public AlphabetApplication AlphabetApplication { get; set; } 

        public string Username
        {
            get
            {
                // A missing or blank user name shows the "Trial" resource text instead.
                return string.IsNullOrWhiteSpace(AlphabetApplication.ProductUsername)
                    ? TextResourceService.GetResourceString("Trial") 
                    : AlphabetApplication.ProductUsername;
            }
        }

        public void Back()
        {
            Navigate(ViewModelFactory.GetViewModel<OptionsViewModel>());
        }
    }
}
