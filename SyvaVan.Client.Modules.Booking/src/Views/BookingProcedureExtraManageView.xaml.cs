/*
 * Code-behind for the procedure extra management view; MEF sets the imported view model as
 * DataContext, and the getter casts DataContext back, returning null when unset and throwing if
 * another type replaced it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;
using SyvaVan.Client.Modules.Bookings;
using SyvaVan.Client.Modules.Bookings.Models;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("BookingProcedureExtraManageView")]
    public partial class BookingProcedureExtraManageView : UserControl
    {
        public BookingProcedureExtraManageView()
        {
            InitializeComponent();
        }

        [Import]
        public IBookingProcedureExtraManageViewModel ViewModel
        {
            get { return (IBookingProcedureExtraManageViewModel)DataContext; }
            set { DataContext = value; }
        }
    }

}
