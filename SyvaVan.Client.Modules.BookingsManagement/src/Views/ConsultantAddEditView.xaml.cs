/*
 * Exported code-behind for a consultant editing control. Its only logic is taking the MEF-injected
 * view model as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ConsultantAddEditView")]
    public partial class ConsultantAddEditView : UserControl
    {
        public ConsultantAddEditView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IConsultantAddEditViewModel ViewModel
        {
            // Set-only: the view never reads its view model back, so the XAML bindings are its
            // only consumer.
            set { DataContext = value; }
        }

        #endregion
    }
}
