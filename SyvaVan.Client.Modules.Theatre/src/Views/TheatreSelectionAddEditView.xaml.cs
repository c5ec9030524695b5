/*
 * Code-behind for a control exported to MEF as "TheatreSelectionAddEditView". The container
 * injects the view model, which becomes the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatreSelectionAddEditView")]
    public partial class TheatreSelectionAddEditView : UserControl
    {
        public TheatreSelectionAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreSelectionAddEditViewModel ViewModel
        {
            // There is no getter, so the value is held only by DataContext.
            set { DataContext = value; }
        }
    }
}
