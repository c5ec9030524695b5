/*
 * Exported code-behind for a consultant preferences filter control. MEF supplies its view model,
 * which is stored as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ConsultantPreferencesFilterView")]
    public partial class ConsultantPreferencesFilterView : UserControl
    {
        public ConsultantPreferencesFilterView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IConsultantPreferencesFilterViewModel ViewModel
        {
            // The cast gives null before injection and fails if DataContext holds an object of
            // another type.
            get { return (IConsultantPreferencesFilterViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
