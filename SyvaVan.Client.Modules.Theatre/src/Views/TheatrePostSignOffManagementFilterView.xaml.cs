/*
 * Code-behind for a control exported to MEF as "TheatrePostSignOffManagementFilterView". When the
 * container satisfies the import, the filter view model becomes the DataContext for the XAML.
 */
using SyvaVan.Client.Modules.Theatre.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatrePostSignOffManagementFilterView")]
    public partial class TheatrePostSignOffManagementFilterView : UserControl
    {
        public TheatrePostSignOffManagementFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePostSignOffManagementFilterViewModel ViewModel
        {
            // The property is write-only and forwards the value to DataContext.
            set { DataContext = value; }
        }
    }
}
