/*
 * Carries a quantity, a reason string and a selected quantity as plain settable properties.
 */
namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
   public sealed class SetCheckingEditQuantityParams
   {
      public int Quantity { get; set; }

      public string Reason { get; set; }

      public int SelectedQuantity { get; set; }
   }
}
