/*
 * Code-behind for the booking pick list view, whose MEF-imported view model is assigned as
 * DataContext so the XAML binds to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("BookingPickListView")]
    public partial class BookingPickListView : UserControl
    {
        public BookingPickListView()
        {
            InitializeComponent();
        }

        [Import]
        public IBookingPickListViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
