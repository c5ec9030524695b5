/*
 * Code-behind for the user control exported as "HospitalAddEditView"; MEF supplies an
 * IHospitalAddEditViewModel through the write-only ViewModel property, which becomes the
 * DataContext that the XAML binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for HospitalAddEditView.xaml
    /// </summary>
    [Export("HospitalAddEditView")]
    public partial class HospitalAddEditView : UserControl
    {
        public HospitalAddEditView()
        {
            // Loads the XAML-declared elements; the constructor adds no other setup.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IHospitalAddEditViewModel ViewModel { set { this.DataContext = value; } }
    }
}
