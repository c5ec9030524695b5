/*
 * Code-behind for the manual appointment add and edit view, whose MEF-imported view model becomes
 * the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Booking.ViewModels;

namespace SyvaVan.Client.Modules.Booking.Views
{
    [Export("ManualAppointmentAddEditView")]
    public partial class ManualAppointmentAddEditView : UserControl
    {
        public ManualAppointmentAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IManualAppointmentAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
