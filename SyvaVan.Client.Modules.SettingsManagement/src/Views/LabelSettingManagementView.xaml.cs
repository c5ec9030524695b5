/*
 * Management screen for label settings, exported to MEF by contract name, with its view model
 * injected as data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("LabelSettingManagementView")]
    public partial class LabelSettingManagementView : UserControl
    {
        public LabelSettingManagementView()
        {
            this.InitializeComponent();
        }

        #region View Model Injection

        [Import]
        public ILabelSettingManagementViewModel ViewModel
        {
            // Casts the data context back to the view model, so this throws if some other object
            // was assigned there.
            get { return (ILabelSettingManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion
    }
}
