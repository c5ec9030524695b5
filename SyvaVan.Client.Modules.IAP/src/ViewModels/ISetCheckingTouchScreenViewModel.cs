namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// The on-screen (touch screen) checklist of a pack, with several images per item.
    /// </summary>
    public interface ISetCheckingTouchScreenViewModel
    {
    }
}
