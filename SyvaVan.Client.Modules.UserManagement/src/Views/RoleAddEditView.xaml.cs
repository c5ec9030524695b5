/*
 * Popup that RoleManagementViewModel navigates to by the name "RoleAddEditView" in PopupRegion;
 * MEF sets its view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("RoleAddEditView")]
    public partial class RoleAddEditView : UserControl
    {
        public RoleAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IRoleAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
