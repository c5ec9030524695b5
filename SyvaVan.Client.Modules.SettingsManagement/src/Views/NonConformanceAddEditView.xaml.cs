using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("NonConformanceAddEditView")]
    public partial class NonConformanceAddEditView : UserControl
    {
        public NonConformanceAddEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF supplies the view model after the constructor runs.
        /// </summary>
        [Import]
        public INonConformanceAddEditViewModel ViewModel
        {
            // Write-only; the view model is reached only through bindings.
            set { this.DataContext = value; }
        }
    }
}
