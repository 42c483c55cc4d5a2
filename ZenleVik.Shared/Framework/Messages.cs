/*
 * Immutable messages sent through the event aggregator: the key messages carry a key,
 * NavigateMessage a target view model and a return-to-previous flag, and StoryboardFinishedMessage
 * carries nothing.
 */
using System.Windows.Input;

namespace ZenleVik.Shared.Framework
{
    public class KeyDownMessage
    {
        public KeyDownMessage(Key key)
        {
            KeyPressed = key;
        }
        public Key KeyPressed { get; private set; }
    }

    public class KeyUpMessage
    {
        public Key Key { get; private set; }

        public KeyUpMessage(Key key)
        {
            Key = key;
        }
    }

    public class NavigateMessage
    {
        public BaseViewModel ViewModel { get; private set; }
        public bool RequireReturnToPreviousView { get; private set; }

        public NavigateMessage(BaseViewModel viewModel, bool requireReturnToPreviousView = false)
        {
            ViewModel = viewModel;
            RequireReturnToPreviousView = requireReturnToPreviousView;
        }
    }

    public class StoryboardFinishedMessage
    {
    }
}
