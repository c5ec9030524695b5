/*
 * View exported as "OperatorAddEditView"; its only logic is passing the imported
 * IOperatorAddEditViewModel into DataContext for the bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.UserManagement.ViewModels;

namespace SyvaVan.Client.Modules.UserManagement.Views
{
    [Export("OperatorAddEditView")]
    public partial class OperatorAddEditView : UserControl
    {
        public OperatorAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IOperatorAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
