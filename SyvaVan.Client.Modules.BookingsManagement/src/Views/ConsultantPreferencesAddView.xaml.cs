/*
 * Exported code-behind for a consultant preferences add control. Its view model arrives through
 * MEF and is held solely in DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    [Export("ConsultantPreferencesAddView")]
    public partial class ConsultantPreferencesAddView : UserControl
    {
        public ConsultantPreferencesAddView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IConsultantPreferencesAddViewModel ViewModel
        {
            // Casts DataContext, so it returns null until MEF has set the property and throws if
            // DataContext holds an object of another type.
            get { return (IConsultantPreferencesAddViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
