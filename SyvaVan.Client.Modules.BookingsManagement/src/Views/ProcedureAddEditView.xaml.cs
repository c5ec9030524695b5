/*
 * Exported code-behind for a procedure add and edit control. MEF supplies the view model, which is
 * kept solely as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    /// <summary>
    /// Interaction logic for ProcedureAddEditView.xaml
    /// </summary>
    [Export("ProcedureAddEditView")]
    public partial class ProcedureAddEditView : UserControl
    {
        public ProcedureAddEditView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IProcedureAddEditViewModel ViewModel
        {
            // Write-only: this class never reads the view model back.
            set { DataContext = value; }
        }

        #endregion
    }
}
