/*
 * Code-behind for an exported settings editor control. After its XAML loads, it adjusts the sizes
 * of the items on its tab control, and MEF supplies the view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{    
    /// <summary>
    /// Interaction logic for BookingModuleSettingsEditView.xaml
    /// </summary>
    [Export("BookingModuleSettingsEditView")]
    public partial class BookingModuleSettingsEditView : UserControl
    {
        public BookingModuleSettingsEditView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because tabDetails is a named XAML element that
            // stays null until the markup loads.
            tabDetails.FixTabItemSizes();
        }

        #region View Model

        [Import]
        public IBookingModuleSettingsEditViewModel ViewModel
        {
            get { return (IBookingModuleSettingsEditViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
