namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Shows the usage of a linen item.
    /// </summary>
    public interface ILinenUsageViewModel
    {
    }
}
