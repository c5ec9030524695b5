/*
 * Code-behind for the main booking view; NonShared makes MEF create a new view instance for each
 * request, and the imported view model becomes its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("BookingModuleView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BookingModuleView : UserControl
    {

        public BookingModuleView()
        {
            InitializeComponent();
        }

        [Import]
        public IBookingModuleViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
