/*
 * Exported code-behind for a procedure filter control. Its view model is injected by MEF and held
 * only in DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    /// <summary>
    /// Interaction logic for ProcedureFilterView.xaml
    /// </summary>
    [Export("ProcedureFilterView")]
    public partial class ProcedureFilterView : UserControl
    {
        public ProcedureFilterView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IProcedureFilterViewModel ViewModel
        {
            // Set-only: the view model is consumed solely by XAML bindings.
            set { DataContext = value; }
        }

        #endregion
    }
}
