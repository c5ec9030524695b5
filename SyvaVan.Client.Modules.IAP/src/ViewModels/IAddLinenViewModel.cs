namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Adds linen to a soft pack being produced.
    /// </summary>
    public interface IAddLinenViewModel
    {
    }
}
