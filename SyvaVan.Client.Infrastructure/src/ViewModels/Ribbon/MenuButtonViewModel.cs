/*
 * Creates MenuButton-type ribbon controls; each one keeps its menu entries in a collection that
 * starts out empty.
 */
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure.Models.Ribbon;

namespace SyvaVan.Client.Infrastructure.ViewModels.Ribbon
{
    /// <summary>
    /// A ribbon button that drops down a menu of further controls.
    /// </summary>
    public class MenuButtonViewModel : ControlViewModel
    {
        public MenuButtonViewModel(string label, bool isLargeImage)
            : this(label, null, isLargeImage)
        {
        }

        /// <summary>
        /// isLargeImage chooses between the Large and Small image sizes in the base.
        /// </summary>
        public MenuButtonViewModel(string label, string imageName, bool isLargeImage)
            : base(ControlType.MenuButton, label, imageName, isLargeImage)
        {
            ControlViewModelCollection = new ObservableCollection<ControlViewModel>();
        }

        /// <summary>
        /// Replacing this collection raises no change notification; only additions and removals
        /// within it do.
        /// </summary>
        public ObservableCollection<ControlViewModel> ControlViewModelCollection { get; set; }
    }
}
