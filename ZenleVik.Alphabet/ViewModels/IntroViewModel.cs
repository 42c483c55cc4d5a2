/*
 * Shows the intro screen and leaves it for the main menu when a StoryboardFinishedMessage arrives
 * or when Escape is released.
 */
using System;
using System.Windows.Input;

using Autofac;
using Caliburn.Micro;

using ZenleVik.Alphabet.Application;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public class IntroViewModel : AlphabetViewModel, IHandle<StoryboardFinishedMessage>
    {
        #region Constructors
        public IntroViewModel()
            : base()
        {
            // Subscribing here lets the event aggregator deliver the storyboard-finished message
            // to Handle.
            this.EventAggregator.Subscribe(this);
        }
        #endregion

        public void GoToMainMenu()
        {
            this.Navigate(ViewModelFactory.GetViewModel<MainMenuViewModel>());
        }

        public void Handle(StoryboardFinishedMessage message)
        {
            this.GoToMainMenu();
        }

        public override void KeyUp(Key key)
        {
            base.KeyUp(key);
            if (key == Key.Escape)
            {
                this.GoToMainMenu();
            }
        }
    }
}
