/*
 * Code-behind for the manual appointment management view; MEF sets the imported view model as
 * DataContext, and the getter casts it back, throwing if DataContext holds another type.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("ManualAppointmentManagementView")]
    public partial class ManualAppointmentManagementView : UserControl
    {
        public ManualAppointmentManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IManualAppointmentManagementViewModel ViewModel
        {
            get { return (IManualAppointmentManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
