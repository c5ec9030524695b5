/*
 * Code-behind for the Azure licence management screen, exported as
 * "WorkstationAzureLicenceManagementView". It pairs the generated XAML with a readable view model
 * property.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;

namespace SyvaVan.Client.Modules.WorkstationManagement.Views
{    
    [Export("WorkstationAzureLicenceManagementView")]
    public partial class WorkstationAzureLicenceManagementView : UserControl
    {
        public WorkstationAzureLicenceManagementView()
        {
            this.InitializeComponent();
        }

        #region Composition Properties
        [Import]
        public IWorkstationAzureLicenceManagementViewModel ViewModel
        {
            get
            {
                // The view model is read back from DataContext by a direct cast. A null
                // DataContext yields null, while an object of another type throws
                // InvalidCastException.
                return (IWorkstationAzureLicenceManagementViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
