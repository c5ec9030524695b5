/*
 * Code-behind for the licence swap screen, exported under the name "WorkstationLicenseSwapView" so
 * it can be resolved by that string.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Workstation.ViewModels;

namespace SyvaVan.Client.Modules.Workstation.Views
{
    /// <summary>
    /// Interaction logic for WorkstationLicenseSwapView.xaml
    /// </summary>
    [Export("WorkstationLicenseSwapView")]
    public partial class WorkstationLicenseSwapView : UserControl
    {
        public WorkstationLicenseSwapView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this setter-only import after construction, and the imported swap view model
        /// becomes the DataContext for the XAML bindings.
        /// </summary>
        [Import]
        public IWorkstationLicenseSwapViewModel ViewModel
        {
            set => this.DataContext = value;
        }
    }
}
