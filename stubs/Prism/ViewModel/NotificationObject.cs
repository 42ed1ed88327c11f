// Stands in for Prism 4: Microsoft.Practices.Prism.ViewModel (NotificationObject).
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Microsoft.Practices.Prism.ViewModel
{
    /// <summary>Base of the view models: raises PropertyChanged for a property named by a lambda.</summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged with the name of the property in <c>() => Property</c>.</summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException("propertyExpression");
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must name a property, as in () => Property.", "propertyExpression");
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
