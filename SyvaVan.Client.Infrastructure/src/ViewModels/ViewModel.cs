using System;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.ViewModel;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Root of every view model: property change notification, plus the name of a property taken
    /// from a lambda so that renamed properties are still matched.
    /// </summary>
    public abstract class ViewModel : NotificationObject
    {
        /// <summary>
        /// The dotted member path of the lambda body, e.g. () => Comment1Text gives "Comment1Text".
        /// </summary>
        protected static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return GetMemberPath(propertyExpression.Body);
        }

        /// <summary>
        /// Builds "A.B.C" from a member access chain; a conversion (boxing) around it is skipped.
        /// </summary>
        internal static string GetMemberPath(Expression body)
        {
            var unary = body as UnaryExpression;
            if (unary != null)
            {
                body = unary.Operand;
            }

            string path = null;
            var member = body as MemberExpression;
            while (member != null)
            {
                path = path == null ? member.Member.Name : member.Member.Name + "." + path;

                // Stops at the lambda parameter or at the view model itself (a closure or this).
                if (member.Expression is ParameterExpression || member.Expression is ConstantExpression)
                {
                    break;
                }

                member = member.Expression as MemberExpression;
            }

            if (path == null)
            {
                throw new ArgumentException("The expression is not a member access.", "body");
            }

            return path;
        }
    }
}
