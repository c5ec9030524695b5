/*
 * WPF control exported to MEF by the contract name "WashAreaPatientIdAddEditView"; its bindings
 * resolve against the imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WashAreaPatientIdAddEditView")]
    public partial class WashAreaPatientIdAddEditView : UserControl
    {
        public WashAreaPatientIdAddEditView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Setter only: the view model lives in DataContext.
        /// </summary>
        [Import]
        public IWashAreaPatientIdAddEditViewModel ViewModel
        { set { DataContext = value; } }
    }
}
