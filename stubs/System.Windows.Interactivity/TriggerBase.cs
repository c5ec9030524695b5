// Replacement for System.Windows.Interactivity.TriggerBase: a trigger attached to an element, which
// invokes its actions when it fires.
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

        public DependencyObject AssociatedObject { get; private set; }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsProperty); }
        }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            Actions.Attach(associatedObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            Actions.Attach(null);
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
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
