/*
 * Code-behind for the manual appointment filter view, whose MEF-imported view model becomes the
 * DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("ManualAppointmentFilterView")]
    public partial class ManualAppointmentFilterView : UserControl
    {
        public ManualAppointmentFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IManualAppointmentFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
