/*
 * Add/edit form for site locations, exported to MEF by contract name; the injected view model
 * becomes its data context and cannot be read back through the property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("SiteLocationAddEditView")]
    public partial class SiteLocationAddEditView : UserControl
    {
        public SiteLocationAddEditView()
        {
            this.InitializeComponent();
        }

        [Import] 
        public ISiteLocationAddEditViewModel ViewModel 
        {
            set { this.DataContext = value;}
        }
    }
}
