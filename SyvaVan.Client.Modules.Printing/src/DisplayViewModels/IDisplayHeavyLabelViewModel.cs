namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayHeavyLabelView imports as its DataContext.
    /// </summary>
    public interface IDisplayHeavyLabelViewModel
    {
    }
}
