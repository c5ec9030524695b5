// Replacement for System.Windows.Interactivity.Interaction: the attached Triggers collection of an
// element.
namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), null);

        /// <summary>
        /// The element's triggers, made on first use; XAML adds to it with
        /// &lt;i:Interaction.Triggers&gt;.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }
    }
}
