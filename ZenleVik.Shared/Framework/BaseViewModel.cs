/*
 * Base for screens: each instance takes the event aggregator and dialog service from IoC and
 * subscribes itself, so it receives every KeyDownMessage and KeyUpMessage published. Those are
 * forwarded to the overridable KeyDown and KeyUp only while the screen is active, so inactive
 * screens ignore keys. Navigate publishes a NavigateMessage for whatever handles navigation, and
 * deactivation stops any sound still playing.
 */
using System.Windows.Input;
using Caliburn.Micro;
using ZenleVik.Shared.Sound;

namespace ZenleVik.Shared.Framework
{
    public abstract class BaseViewModel : Screen, IHandle<KeyDownMessage>, IHandle<KeyUpMessage>
    {
        private IGSSoundPlayer soundPlayer = new GSSoundPlayer();

        public BaseViewModel()
        {
            // IoC.Initialise must run before any view model is built, since GetInstance resolves
            // from the stored container.
            EventAggregator = IoC.GetInstance<IEventAggregator>();
            EventAggregator.Subscribe(this);
            DialogService = IoC.GetInstance<IDialogService>();
        }

        public IGSSoundPlayer SoundPlayer
        {
            get { return soundPlayer; }
            set { soundPlayer = value; NotifyOfPropertyChange(() => SoundPlayer); }
        }

        protected IEventAggregator EventAggregator { get; set; }
        protected IDialogService DialogService { get; set; }

        #region IHandle<KeyDownMessage>, IHandle<KeyUpMessage> Members

        public virtual void KeyDown(Key key)
        {
        }

        public virtual void KeyUp(Key key)
        {
        }

        public void Handle(KeyDownMessage message)
        {
            // Every subscribed screen receives the message, so this check keeps inactive screens
            // from reacting.
            if (IsActive)
            {
                KeyDown(message.KeyPressed);
            }
        }

        public void Handle(KeyUpMessage message)
        {
            if (IsActive)
            {
                KeyUp(message.Key);
            }
        }

        public virtual string ValidateField(string columnName)
        {
            return string.Empty;
        }

        public virtual string ValidateForm()
        {
            return string.Empty;
        }

        protected void Navigate(BaseViewModel viewModel, string viewName = "", bool requireReturnToPreviousView = false)
        {
            EventAggregator.Publish(new NavigateMessage(viewModel, requireReturnToPreviousView));
        }

        protected void Navigate<T>(bool requireReturnToPreviousView = false) where T : BaseViewModel
        {
            // The target comes from ViewModelFactory, so it is whatever the container registration
            // returns for T.
            EventAggregator.Publish(new NavigateMessage(ViewModelFactory.GetViewModel<T>(), requireReturnToPreviousView));
		}

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (SoundPlayer.IsPlaying)
            {
                SoundPlayer.Stop();
            }
        }
        #endregion
    }
}
