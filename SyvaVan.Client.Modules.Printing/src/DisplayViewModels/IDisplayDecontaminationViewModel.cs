namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Screen model the DisplayDecontaminationView imports as its DataContext.
    /// </summary>
    public interface IDisplayDecontaminationViewModel
    {
    }
}
