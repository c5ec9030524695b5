/*
 * Code-behind for the booking module filter view, whose MEF-imported view model is assigned as
 * DataContext so the XAML binds to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("BookingModuleFilterView")]
    public partial class BookingModuleFilterView : UserControl
    {
        public BookingModuleFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IBookingModuleFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
