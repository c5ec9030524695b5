namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayNonConformanceCoverSheetView imports as its DataContext.
    /// </summary>
    public interface IDisplayNonConformanceCoverSheetViewModel
    {
    }
}
