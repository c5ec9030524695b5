namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayBarcodeView imports as its DataContext.
    /// </summary>
    public interface IDisplayBarcodeViewModel
    {
    }
}
