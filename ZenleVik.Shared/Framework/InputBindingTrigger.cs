using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interactivity;

namespace ZenleVik.Shared.Framework
{
    /// <summary>
    /// <see cref="InputBindingTrigger"/> binds Input Triggers (e.g. keydown) to an action like a command
    /// </summary>
    internal class InputBindingTrigger : TriggerBase<FrameworkElement>, ICommand
    {
        /// <summary>
        /// InputBinding DependencyProperty
        /// </summary>
        public static readonly DependencyProperty InputBindingProperty =
            DependencyProperty.Register("InputBinding", typeof(InputBinding), typeof(InputBindingTrigger), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the <see cref="InputBinding"/> that used to set the <see cref="ICommand"/> property.
        /// </summary>
        /// <value>The <see cref="InputBinding"/>.</value>
        public InputBinding InputBinding
        {
            get
            {
                return (InputBinding)GetValue(InputBindingProperty);
            }
            set
            {
                SetValue(InputBindingProperty, value);
            }
        }

        #region ICommand Members

        /// <summary>
        /// Always returns true
        /// </summary>
        /// <param name="parameter"><see cref="ICommand.CanExecute"/></param>
        /// <returns><see cref="ICommand.CanExecute"/></returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        ///<summary>
        ///Defines the method that will be trigger to invoke the method 
        ///bound using the  <see cref="TriggerBase{T}.Actions"/> collection and <see cref="ICommand"/> property of the <see cref="InputBinding"/>.
        ///</summary>
        ///<param name="parameter"><see cref="ICommand.Execute"/></param>
        public void Execute(object parameter)
        {
            InvokeActions(parameter);
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged = (d, e) => { };

        #endregion

        /// <summary>
        /// Called after the trigger is attached to an  <see cref="TriggerBase{T}.AssociatedObject"/>.
        /// </summary>
        protected override void OnAttached()
        {
            // Without an InputBinding the trigger attaches but never fires.
            if (InputBinding != null)
            {
                // Pointing the binding's command at this trigger makes the gesture call Execute,
                // which runs the attached actions.
                InputBinding.Command = this;

                //As a general guideline, InputBindings are the most useful on Window, since they can be processed from anywhere within the Window.
                AssociatedObject.Loaded += (d, e) =>
                {
                    Window window = GetWindow(AssociatedObject);
                    window.InputBindings.Add(InputBinding);
                };
            }
            base.OnAttached();
        }

        /// <summary>
        /// Walks Parent links upward until a Window is found, taking the visual parent where there
        /// is no logical one (an element in a data or control template).
        /// </summary>
        private Window GetWindow(FrameworkElement frameworkElement)
        {
            if(frameworkElement is Window)
            {
               return frameworkElement as Window;
            }
            else
            {
                FrameworkElement parent = (frameworkElement.Parent ?? VisualTreeHelper.GetParent(frameworkElement)) as FrameworkElement;
                return GetWindow(parent);
            }
        }
    }

}
