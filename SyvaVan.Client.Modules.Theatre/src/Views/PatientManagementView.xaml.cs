/*
 * Code-behind for a control exported to MEF as "PatientManagementView". The container injects the
 * view model, which becomes the DataContext for the control's bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("PatientManagementView")]
    public partial class PatientManagementView : UserControl
    {
        public PatientManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IPatientManagementViewModel ViewModel
        {
            // There is no getter, so the value is held only by DataContext.
            set { DataContext = value; }
        }
    }
}
