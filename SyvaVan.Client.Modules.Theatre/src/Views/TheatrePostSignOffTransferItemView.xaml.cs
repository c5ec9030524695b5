/*
 * Code-behind for a control exported to MEF as "TheatrePostSignOffTransferItemView". The container
 * injects the view model, which becomes the DataContext for the control's bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatrePostSignOffTransferItemView")]
    public partial class TheatrePostSignOffTransferItemView : UserControl
    {
        public TheatrePostSignOffTransferItemView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePostSignOffTransferItemViewModel ViewModel
        {
            // The property is write-only, so the view model lives only in DataContext.
            set { DataContext = value; }
        }
    }
}
