// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Caliburn.Micro
{
    /// <summary>
    /// INotifyPropertyChanged base. Raises the event on the calling thread and touches no WPF type,
    /// so registration and option classes built on it load in the tests under Mono.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>Raises PropertyChanged for the property the lambda reads, e.g. () => Title.</summary>
        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(GetMemberName(property));
        }

        private static string GetMemberName(LambdaExpression expression)
        {
            var member = expression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property, as in () => Name.", "property");
            }

            return member.Member.Name;
        }
    }
}
