/*
 * Code-behind for the mobile device edit screen, exported under the contract name
 * "MobileDeviceEditView" so it can be located by that string.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for MobileDeviceEditView.xaml
    /// </summary>
    [Export("MobileDeviceEditView")]
    public partial class MobileDeviceEditView : UserControl
    {
        public MobileDeviceEditView()
        {
            InitializeComponent();
        }

        #region Composition Properties
        /// <summary>
        /// The property is write-only. The imported IMobileDeviceEditViewModel goes straight into
        /// DataContext, and nothing else in the view keeps a reference to it.
        /// </summary>
        [Import]
        public IMobileDeviceEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
