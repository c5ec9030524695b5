using SyvaVan.Client.Infrastructure.Models.Ribbon;

namespace SyvaVan.Client.Infrastructure.ViewModels.Ribbon
{
    /// <summary>
    /// An entry of a ribbon menu button's menu.
    /// </summary>
    public class MenuItemViewModel : ControlViewModel
    {
        public MenuItemViewModel(string label, string imageName, bool isLargeImage)
            : base(ControlType.MenuItem, label, imageName, isLargeImage)
        {
        }
    }
}
