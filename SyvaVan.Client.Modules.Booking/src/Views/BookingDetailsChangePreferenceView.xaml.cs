/*
 * Code-behind for the change-preference view; MEF injects the exported view model through the
 * write-only ViewModel property, which becomes the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("BookingDetailsChangePreferenceView")]
    public partial class BookingDetailsChangePreferenceView : UserControl
    {
        public BookingDetailsChangePreferenceView()
        {
            InitializeComponent();
        }

        [Import]
        public IBookingDetailsChangePreferenceViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
