/*
 * Holds the break position text and the whole-number duration for the add-break dialog.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{
    public sealed class AddTransportJobBreakParams
    {
        public string BreakPosition { get; set; }
        public int Duration { get; set; }
    }
}
