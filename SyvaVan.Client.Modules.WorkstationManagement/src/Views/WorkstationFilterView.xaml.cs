/*
 * Code-behind for the workstation filter panel, exported under "WorkstationFilterView", which
 * holds only the generated XAML setup and the view model import.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{
    /// <summary>
    /// Interaction logic for WorkstationFilterView.xaml
    /// </summary>
    [Export("WorkstationFilterView")]
    public partial class WorkstationFilterView : UserControl
    {
        public WorkstationFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF assigns this after construction, and the filter view model it receives becomes the
        /// DataContext used by all bindings in the panel.
        /// </summary>
        [Import]
        public IWorkstationFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
