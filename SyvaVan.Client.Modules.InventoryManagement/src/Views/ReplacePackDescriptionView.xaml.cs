/*
 * Provides the control exported under "ReplacePackDescriptionView". MEF injects the view model
 * through a setter-only property, which stores it as the DataContext the markup binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("ReplacePackDescriptionView")]
    public partial class ReplacePackDescriptionView : UserControl
    {
        public ReplacePackDescriptionView()
        {
            InitializeComponent();
        }

        [Import]
        public IReplacePackDescriptionViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
