namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayPackImageView imports as its DataContext.
    /// </summary>
    public interface IDisplayPackImageViewModel
    {
    }
}
