/*
 * Holds a quantity, a selected quantity and a reason as settable properties.
 */
namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    public sealed class EditQuantityParams
    {
        public int Quantity { get; set; }
        public string Reason { get; set; }
        public int SelectedQuantity { get; set; }
    }
}
