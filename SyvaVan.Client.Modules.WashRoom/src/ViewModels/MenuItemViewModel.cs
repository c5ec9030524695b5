using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Menu entry that opens the wash room area.
    /// </summary>
    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        public MenuItemViewModel()
        {
            ShowWashRoomAreaCommand = new DelegateCommand(ShowWashRoomArea);
        }

        public ICommand ShowWashRoomAreaCommand { get; private set; }

        /// <summary>
        /// The wash area opens in the main region only through the WashRoom licence check.
        /// </summary>
        private void ShowWashRoomArea()
        {
            NavigateToModuleWithLicence(ModuleEnum.WashRoom,
                                        () =>
                                        NavigateToView("MainRegion", "WashAreaView"));
        }
    }
}
