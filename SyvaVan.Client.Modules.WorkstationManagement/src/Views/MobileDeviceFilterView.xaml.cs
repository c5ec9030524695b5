/*
 * Code-behind for the mobile device filter panel, exported as "MobileDeviceFilterView", which
 * holds only the generated XAML setup and its view model import.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for MobileDeviceFilterView.xaml
    /// </summary>
    [Export("MobileDeviceFilterView")]
    public partial class MobileDeviceFilterView : UserControl
    {
        public MobileDeviceFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When MEF composes the view, it sets this import to the filter view model, which becomes
        /// the DataContext used by every binding in the panel.
        /// </summary>
        [Import]
        public IMobileDeviceFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
