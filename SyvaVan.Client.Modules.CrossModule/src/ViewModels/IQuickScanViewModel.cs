namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the QuickScanView binds to.
    /// </summary>
    public interface IQuickScanViewModel
    {
    }
}
