/*
 * Exported code-behind for a consultant filter control. MEF injects the view model, which is
 * stored as DataContext for the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ConsultantFilterView")]
    public partial class ConsultantFilterView : UserControl
    {
        public ConsultantFilterView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IConsultantFilterViewModel ViewModel
        {
            // There is no getter, so code in this class can reach the view model only through
            // DataContext.
            set { DataContext = value; }
        }

        #endregion
    }
}
