// Replacement for System.Windows.Interactivity.EventTrigger: fires when its SourceObject raises the
// event a subclass names.
using System.Reflection;

namespace System.Windows.Interactivity
{
    public abstract class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register("SourceObject", typeof(object), typeof(EventTrigger),
                new PropertyMetadata(null, (d, e) => ((EventTrigger)d).OnSourceObjectChanged(e.OldValue, e.NewValue)));

        public object SourceObject
        {
            get { return GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        protected abstract string GetEventName();

        /// <summary>
        /// Leaves the old source's event and listens to the new one's.
        /// </summary>
        private void OnSourceObjectChanged(object oldSource, object newSource)
        {
            var onEvent = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            if (oldSource != null)
            {
                var oldEvent = oldSource.GetType().GetEvent(GetEventName());
                oldEvent.RemoveEventHandler(oldSource, Delegate.CreateDelegate(oldEvent.EventHandlerType, this, onEvent));
            }

            // With a null source this stub listens to nothing, unlike
            // System.Windows.Interactivity, where a trigger without a SourceObject listens to its
            // associated object.
            if (newSource != null)
            {
                var newEvent = newSource.GetType().GetEvent(GetEventName());
                newEvent.AddEventHandler(newSource, Delegate.CreateDelegate(newEvent.EventHandlerType, this, onEvent));
            }
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }
    }
}
