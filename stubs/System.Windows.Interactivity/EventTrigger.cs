// Replacement for System.Windows.Interactivity.EventTrigger: fires when the named event of its
// source object is raised; the source is SourceObject when set, else the element it is attached to.
using System.Reflection;

namespace System.Windows.Interactivity
{
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register("SourceObject", typeof(object), typeof(EventTrigger),
                new PropertyMetadata(null, (d, e) => ((EventTrigger)d).Subscribe()));

        private object _source;
        private EventInfo _event;
        private Delegate _handler;

        public object SourceObject
        {
            get { return GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        public string EventName { get; set; }

        protected virtual string GetEventName()
        {
            return EventName;
        }

        protected override void OnAttached()
        {
            Subscribe();
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
        }

        private void Subscribe()
        {
            Unsubscribe();
            var source = SourceObject ?? AssociatedObject;
            if (source == null || AssociatedObject == null)
            {
                return;
            }

            // Until a bound SourceObject arrives the source is the element, which may lack the event.
            var eventInfo = source.GetType().GetEvent(GetEventName());
            if (eventInfo == null)
            {
                return;
            }

            var invoke = GetType().GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, invoke);
            eventInfo.AddEventHandler(source, _handler);
            _source = source;
            _event = eventInfo;
        }

        private void Unsubscribe()
        {
            if (_source != null)
            {
                _event.RemoveEventHandler(_source, _handler);
                _source = null;
            }
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }
    }
}
