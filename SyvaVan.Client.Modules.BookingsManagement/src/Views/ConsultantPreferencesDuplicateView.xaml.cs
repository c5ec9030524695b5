/*
 * Exported code-behind for a duplication control. Its MEF-imported view model is kept as
 * DataContext for bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ConsultantPreferencesDuplicateView")]
    public partial class ConsultantPreferencesDuplicateView : UserControl
    {
        public ConsultantPreferencesDuplicateView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IConsultantPreferencesDuplicateViewModel ViewModel
        {
            // Write-only import. Assigning a new value later rebinds every XAML binding to the new
            // view model.
            set { DataContext = value; }
        }

        #endregion
    }
}
