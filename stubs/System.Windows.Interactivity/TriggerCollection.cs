// Replacement for System.Windows.Interactivity.TriggerCollection: the triggers of one element, each
// attached to it as it is added.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private readonly DependencyObject _associatedObject;

        internal TriggerCollection(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private TriggerCollection()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (TriggerBase trigger in e.OldItems)
                {
                    trigger.Detach();
                }
            }

            if (e.NewItems != null)
            {
                foreach (TriggerBase trigger in e.NewItems)
                {
                    trigger.Attach(_associatedObject);
                }
            }
        }
    }
}
