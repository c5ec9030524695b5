// Replacement for Prism 4.1's Microsoft.Practices.Prism.ViewModel.NotificationObject: the
// INotifyPropertyChanged base of the view models.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Microsoft.Practices.Prism.ViewModel
{
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name tells bindings that every property changed.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the change of the property named by the expression, as in
        /// RaisePropertyChanged(() => Name).
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            this.RaisePropertyChanged(ExtractPropertyName(propertyExpression));
        }

        private static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null || !(memberExpression.Member is PropertyInfo))
            {
                throw new ArgumentException("The expression is not a property access.", "propertyExpression");
            }

            return memberExpression.Member.Name;
        }
    }
}
