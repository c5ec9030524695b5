namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Picks the transfer point and quantity for a pack.
    /// </summary>
    public interface ISelectTransferPointQuantityViewModel
    {
    }
}
