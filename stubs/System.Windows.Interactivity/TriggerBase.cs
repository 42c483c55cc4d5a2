// Stand-in for System.Windows.Interactivity (Blend SDK), which the registry does not serve:
// only the trigger members that ZenleVik.Shared's InputBindingTrigger calls.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// An action that a trigger runs when it fires.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        public abstract void Invoke(object parameter);
    }

    /// <summary>
    /// A trigger attached to one element of type T; firing it runs each of its actions.
    /// </summary>
    public abstract class TriggerBase<T> : DependencyObject where T : DependencyObject
    {
        private readonly Collection<TriggerAction> actions = new Collection<TriggerAction>();

        public Collection<TriggerAction> Actions
        {
            get { return this.actions; }
        }

        public T AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            this.AssociatedObject = (T)associatedObject;
            this.OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in this.actions)
            {
                action.Invoke(parameter);
            }
        }
    }
}
