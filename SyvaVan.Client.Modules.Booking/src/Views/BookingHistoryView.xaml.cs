/*
 * Code-behind for the booking history view; MEF injects its view model as DataContext, and the
 * ViewModel getter casts DataContext back, returning null when it is unset and throwing if it
 * holds another type.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    /// <summary>
    /// Interaction logic for BookingHistoryView.xaml
    /// </summary>
    [Export("BookingHistoryView")]
    public partial class BookingHistoryView : UserControl
    {
        public BookingHistoryView()
        {
            InitializeComponent();
        }

        [Import]
        public IBookingHistoryViewModel ViewModel
        {
            get { return (IBookingHistoryViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
