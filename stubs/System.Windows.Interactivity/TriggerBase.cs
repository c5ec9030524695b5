// Replacement for System.Windows.Interactivity.TriggerBase: a trigger of an element, which invokes
// its actions when it fires.
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        // A dependency property, so that the actions share the trigger's inheritance context and
        // their bindings resolve against the element's DataContext.
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("ActionsInternal", typeof(TriggerActionCollection), typeof(TriggerBase), null);

        protected TriggerBase()
        {
            SetValue(ActionsProperty, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsProperty); }
        }

        /// <summary>
        /// Invokes each action with the parameter, in order.
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
