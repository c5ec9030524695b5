/*
 * Exported code-behind for a multi-edit control for procedure extras. MEF injects its view model,
 * which becomes DataContext for the markup.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    /// <summary>
    /// Interaction logic for ProcedureExtraMultiEditView.xaml
    /// </summary>
    [Export("ProcedureExtraMultiEditView")]
    public partial class ProcedureExtraMultiEditView : UserControl
    {
        public ProcedureExtraMultiEditView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IProcedureExtraMultiEditViewModel ViewModel
        {
            // Assigning a different view model later rebinds every binding in the control to it.
            set { DataContext = value; }
        }

        #endregion
    }
}
