namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// The on-screen (touch screen) checklist of a pack, one image per item.
    /// </summary>
    public interface ISetCheckingTouchScreenOriginalViewModel
    {
    }
}
