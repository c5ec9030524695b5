/*
 * Provides the autoclave add/edit screen, exported by contract name, with MEF assigning the
 * imported view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("AutoclaveAddEditView")]
    public partial class AutoclaveAddEditView : UserControl
    {
        /// <summary>
        /// MEF fills property imports after the constructor, so InitializeComponent runs before any
        /// view model is attached.
        /// </summary>
        [Import]
        public IAutoclaveAddEditViewModel ViewModel { set { DataContext = value; } }
        public AutoclaveAddEditView()
        {
            InitializeComponent();
        }
    }
}
