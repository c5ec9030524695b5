/*
 * A user control exported to MEF as "PackItemHeaderAddEditView"; its markup binds to the view
 * model that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("PackItemHeaderAddEditView")]
    public partial class PackItemHeaderAddEditView : UserControl
    {
        public PackItemHeaderAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IPackItemHeaderAddEditViewModel ViewModel
        {
            // MEF calls this during composition, and DataContext then serves as the binding source
            // for the XAML.
            set { this.DataContext = value; }
        }
    }
}
