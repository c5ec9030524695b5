/*
 * User control exported to MEF by name; its data context is the imported view model, and each time
 * the control loads its tab control is set back to the first tab.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("PackDecontaminationDetailView")]
    public partial class PackDecontaminationDetailView : UserControl
    {
        public PackDecontaminationDetailView()
        {
            InitializeComponent();
            // This call has to follow InitializeComponent, because tabDetails does not exist until
            // the XAML is loaded.
            this.tabDetails.FixTabItemSizes();
            this.Loaded += this.OnLoad;
        }

        [Import]
        public IPackDecontaminationDetailViewModel ViewModel
        {
            set { DataContext = value; }
        }

        private void OnLoad(object sender, RoutedEventArgs args)
        {
            (tabDetails.Items[0] as TabItem).IsSelected = true;
        }
    }
}
