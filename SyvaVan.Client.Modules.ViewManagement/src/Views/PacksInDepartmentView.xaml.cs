/*
 * A user control exported to MEF as "PacksInDepartmentView"; its markup binds to the view model
 * that MEF imports.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("PacksInDepartmentView")]
    public partial class PacksInDepartmentView : UserControl
    {
        public PacksInDepartmentView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IPacksInDepartmentViewModel ViewModel
        {
            // MEF sets this once during composition, and the value is stored only in DataContext,
            // because there is no getter.
            set { this.DataContext = value; }
        }
    }
}
