/*
 * Code-behind for the mobile device management screen, exported as "MobileDeviceManagementView".
 * Unlike the edit and filter views, its view model property can also be read back.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for MobileDeviceManagementView.xaml
    /// </summary>
    [Export("MobileDeviceManagementView")]
    public partial class MobileDeviceManagementView : UserControl
    {
        public MobileDeviceManagementView()
        {
            this.InitializeComponent();
        }

        #region Composition Properties
        [Import]
        public IMobileDeviceManagementViewModel ViewModel
        {
            get
            {
                // The getter reads the view model back from DataContext with a direct cast. It
                // gives null when DataContext is null, and throws InvalidCastException if
                // DataContext has been replaced by an object that does not implement the
                // interface.
                return (IMobileDeviceManagementViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
