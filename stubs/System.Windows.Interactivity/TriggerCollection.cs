// Replacement for System.Windows.Interactivity.TriggerCollection: the triggers of one element.
namespace System.Windows.Interactivity
{
    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }
}
