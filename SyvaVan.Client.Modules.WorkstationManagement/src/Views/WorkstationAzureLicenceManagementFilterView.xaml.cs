/*
 * Code-behind for the filter panel of the Azure licence management screen, exported as
 * "WorkstationAzureLicenceManagementFilterView".
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{    
    [Export("WorkstationAzureLicenceManagementFilterView")]
    public partial class WorkstationAzureLicenceManagementFilterView : UserControl
    {
        public WorkstationAzureLicenceManagementFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This write-only import hands the filter view model to DataContext once MEF composes the
        /// view, and the XAML bindings resolve against it.
        /// </summary>
        [Import]
        public IWorkstationAzureLicenceManagementFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
