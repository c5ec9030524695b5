/*
 * Holds minimum, maximum and selected quantities plus a reason string, with no checks between
 * them.
 */
namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    public sealed class MissingPackItem
    {
        public int MaxQuantity { get; set; }
        public int MinQuantity { get; set; }
        public int SelectedQuantity { get; set; }     
        public string Reason { get; set; }
    }
}
