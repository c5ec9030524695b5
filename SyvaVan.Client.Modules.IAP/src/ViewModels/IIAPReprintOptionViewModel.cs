namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Chooses which labels and checklists of a pack to reprint.
    /// </summary>
    public interface IIAPReprintOptionViewModel
    {
    }
}
