/*
 * WPF control exported to MEF by the contract name "CreateWorkOrderView".
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("CreateWorkOrderView")]
    public partial class CreateWorkOrderView : UserControl
    {
        public CreateWorkOrderView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// MEF assigns the view model here during composition, and it is kept only as DataContext.
        /// </summary>
        [Import]
        public ICreateWorkOrderViewModel ViewModel
        { set { DataContext = value; } }
    }
}
