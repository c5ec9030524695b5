/*
 * Code-behind for the user control exported as "HospitalFilterView"; its XAML binds to whatever
 * IHospitalFilterViewModel MEF injects, because the import setter stores it straight into
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for HospitalFilterView.xaml
    /// </summary>
    [Export("HospitalFilterView")]
    public partial class HospitalFilterView : UserControl
    {
        public HospitalFilterView()
        {
            // Builds the XAML element tree; binding to data waits until the view model import sets
            // the DataContext.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IHospitalFilterViewModel ViewModel { set { this.DataContext = value; } }
    }
}
