/*
 * View exported as "OperatorManagementView"; MEF calls the setter with the
 * IOperatorManagementViewModel export, which becomes the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("OperatorManagementView")]
    public partial class OperatorManagementView : UserControl
    {
        public OperatorManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IOperatorManagementViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
