namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Registers a new linen item.
    /// </summary>
    public interface IRegisterLinenViewModel
    {
    }
}
