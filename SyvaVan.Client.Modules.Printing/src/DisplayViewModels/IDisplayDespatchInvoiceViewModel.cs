namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayDespatchInvoiceView imports as its DataContext.
    /// </summary>
    public interface IDisplayDespatchInvoiceViewModel
    {
    }
}
