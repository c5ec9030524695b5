/*
 * Exported code-behind for a multi-edit control for consultant preferences. Its only logic is
 * storing the MEF-injected view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ConsultantPreferencesMultiEditView")]
    public partial class ConsultantPreferencesMultiEditView : UserControl
    {
        public ConsultantPreferencesMultiEditView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IConsultantPreferencesMultiEditViewModel ViewModel
        {
            // Set-only: the view model is reached only through the bindings.
            set { DataContext = value; }
        }

        #endregion
    }
}
