/*
 * Code-behind for a control exported to MEF as "TheatrePostSignOffTransferItemFilterView". Its
 * imported filter view model is set as DataContext, so the XAML bindings resolve against it.
 */
using SyvaVan.Client.Modules.Theatre.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatrePostSignOffTransferItemFilterView")]
    public partial class TheatrePostSignOffTransferItemFilterView : UserControl
    {
        public TheatrePostSignOffTransferItemFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePostSignOffTransferItemFilterViewModel ViewModel
        {
            // The property is set-only and only assigns DataContext.
            set { DataContext = value; }
        }
    }
}
