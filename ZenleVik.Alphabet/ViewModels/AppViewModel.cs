/*
 * Hosts the application shell as a Caliburn conductor that shows one screen at a time. It
 * subscribes to the event aggregator so that any NavigateMessage swaps the active screen, and it
 * applies the saved font at start-up. Once its view loads, it turns every key press into published
 * key messages, and Escape also returns to the main menu. The intro screen is activated last,
 * after the key handlers are attached.
 */
using System;
using Caliburn.Micro;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Alphabet.Views;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public class AppViewModel : Conductor<object>,
        IHandle<NavigateMessage>
    {
        private IEventAggregator eventAggregator;
        private IWindowManager windowManager;
        private GeneralOptions generalOptions;

        public AppViewModel(IEventAggregator eventAggregator, IWindowManager windowManager, GeneralOptions generalOptions)
        {
            this.eventAggregator = eventAggregator;
            this.windowManager = windowManager;
            this.generalOptions = generalOptions;

            DisplayName = TextResourceService.GetResourceString("ProductName");

            // Handle receives NavigateMessage only once this subscription is made.
            eventAggregator.Subscribe(this);

            //Set the font to the one that was last saved in options
            AlphabetModule.SetFontFamily(generalOptions.FontFamily);
        }

        public void Home()
        {
            ActivateItem(ViewModelFactory.GetViewModel<MainMenuViewModel>());
        }

        public void Handle(NavigateMessage message)
        {
            ActivateItem(message.ViewModel);
        }
        

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            var viewObject = view as System.Windows.FrameworkElement;

            if (viewObject != null)
            {
                // Each key-up is published before the Escape check, so Escape is also broadcast
                // before Home switches to the main menu.
                viewObject.KeyUp += (o, e) =>
                {
                    eventAggregator.Publish(new KeyUpMessage(e.Key));

                    if (e.Key == System.Windows.Input.Key.Escape)
                    {
                        Home();
                    }
                };

                viewObject.KeyDown += (o, e) =>
                {
                    eventAggregator.Publish(new KeyDownMessage(e.Key));
                };
            }

            ActivateItem(ViewModelFactory.GetViewModel<IntroViewModel>());
        }
    }
}
