/*
 * Exported code-behind for a consultant preferences import control. It stores its MEF-injected
 * view model as the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ImportConsultantPreferencesView")]
    public partial class ImportConsultantPreferencesView : UserControl
    {
        public ImportConsultantPreferencesView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IImportConsultantPreferencesViewModel ViewModel
        {
            // There is no getter, so the view model lives only in DataContext.
            set { DataContext = value; }
        }

        #endregion
    }
}
