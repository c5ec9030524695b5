/*
 * Exported code-behind for a procedure management control. MEF composes it and sets its view model
 * as the DataContext used by the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    /// <summary>
    /// Interaction logic for ProcedureManagementView.xaml
    /// </summary>
    [Export("ProcedureManagementView")]
    public partial class ProcedureManagementView : UserControl
    {
        public ProcedureManagementView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IProcedureManagementViewModel ViewModel
        {
            // The cast returns null before injection and throws if DataContext holds an object not
            // implementing the interface.
            get { return (IProcedureManagementViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
