/*
 * Booking details screen exported to MEF under a string contract; the constructor builds the XAML
 * and evens out the tab sizes, and the imported view model becomes the screen's binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("BookingDetailsView")]
    public partial class BookingDetailsView : UserControl
    {
        public BookingDetailsView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the tab control from the XAML exists.
            tabDetails.FixTabItemSizes();
        }

        [Import]
        public IBookingDetailsViewModel ViewModel
        {
            // MEF fills this property import after the constructor runs, so the XAML bindings have
            // no source until this assignment.
            set { DataContext = value; }
        }
    }
}
