/*
 * Code-behind for the booking workstation assignment add/edit screen. Its MEF export name,
 * "BookingWorkstationAssignAddEditView", is the string used to resolve it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for BookingWorkstationAssignAddEditView.xaml
    /// </summary>
    [Export("BookingWorkstationAssignAddEditView")]
    public partial class BookingWorkstationAssignAddEditView : UserControl
    {
        public BookingWorkstationAssignAddEditView()
        {
            InitializeComponent();
        }

        #region Composition Properties
        /// <summary>
        /// MEF satisfies property imports after the constructor has run, so InitializeComponent has
        /// already built the elements by the time the view model becomes their DataContext.
        /// </summary>
        [Import]
        public IBookingWorkstationAssignAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
