namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayLoanKitOrderView imports as its DataContext.
    /// </summary>
    public interface IDisplayLoanKitOrderViewModel
    {
    }
}
