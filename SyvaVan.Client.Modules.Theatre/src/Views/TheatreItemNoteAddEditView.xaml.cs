/*
 * Code-behind for a control exported to MEF as "TheatreItemNoteAddEditView". Its imported view
 * model becomes the DataContext that the markup binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatreItemNoteAddEditView")]
    public partial class TheatreItemNoteAddEditView : UserControl
    {
        public TheatreItemNoteAddEditView()
        {
            InitializeComponent();  
        }

        [Import]
        public ITheatreItemNoteAddEditViewModel ViewModel
        {
            // There is no getter, so callers read the view model through DataContext.
            set { DataContext = value; }
        }
    }
}
