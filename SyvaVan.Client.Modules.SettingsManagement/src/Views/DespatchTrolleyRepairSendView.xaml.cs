/*
 * Code-behind for a user control that MEF exports under the contract name
 * "DespatchTrolleyRepairSendView"; the container then injects an
 * IDespatchTrolleyRepairSendViewModel through the setter-only ViewModel property, which makes it
 * the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for DespatchTrolleyRepairSendView.xaml
    /// </summary>
    [Export("DespatchTrolleyRepairSendView")]
    public partial class DespatchTrolleyRepairSendView : UserControl
    {
        public DespatchTrolleyRepairSendView()
        {
            // Creates the elements declared in the XAML, so they exist before the imported view
            // model is assigned as DataContext.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IDespatchTrolleyRepairSendViewModel ViewModel { set { this.DataContext = value; } }
    }
}
