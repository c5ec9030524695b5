namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayItemActionLabelView imports as its DataContext.
    /// </summary>
    public interface IDisplayItemActionLabelViewModel
    {
    }
}
