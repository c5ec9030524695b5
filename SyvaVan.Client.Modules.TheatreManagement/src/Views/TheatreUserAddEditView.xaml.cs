/*
 * Exposes the theatre user add and edit view to MEF by contract name. The imported view model
 * becomes its DataContext, through a property that can only be set.
 */
namespace SyvaVan.Client.Modules.TheatreManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.TheatreManagement.ViewModels;

    [Export("TheatreUserAddEditView")]
    public partial class TheatreUserAddEditView : UserControl
    {
        public TheatreUserAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public ITheatreUserAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
