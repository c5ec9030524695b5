// Replacement for System.Windows.Interactivity.TriggerAction and TriggerAction<T>: what a trigger
// does when it fires.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
        }

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// An action whose element is of type T.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction
        where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>
    /// The actions of one trigger; an action added after the trigger was attached is attached too.
    /// </summary>
    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        private DependencyObject _associatedObject;

        public TriggerActionCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (TriggerAction action in e.NewItems)
                    {
                        action.Attach(_associatedObject);
                    }
                }
            };
        }

        internal void Attach(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
            foreach (var action in this)
            {
                action.Attach(associatedObject);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }
}
