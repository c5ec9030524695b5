/*
 * Exported code-behind for a pack management control. After its XAML loads, it adjusts the sizes
 * of its tab items, and MEF supplies the view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    /// <summary>
    /// Interaction logic for ConsultantPreferencesManagePacksView.xaml
    /// </summary>
    [Export("ConsultantPreferencesManagePacksView")]
    public partial class ConsultantPreferencesManagePacksView
    {
        public ConsultantPreferencesManagePacksView()
        {
            InitializeComponent();
            // Runs after InitializeComponent because tabDetails comes from the markup and is unset
            // until that markup loads.
            tabDetails.FixTabItemSizes();
        }

        #region View Model

        [Import]
        public IConsultantPreferencesManagePacksViewModel ViewModel
        {
            get { return (IConsultantPreferencesManagePacksViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
