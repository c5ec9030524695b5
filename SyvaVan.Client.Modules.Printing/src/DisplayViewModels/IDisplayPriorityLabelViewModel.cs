namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayPriorityLabelView imports as its DataContext.
    /// </summary>
    public interface IDisplayPriorityLabelViewModel
    {
    }
}
