/*
 * User control exported to MEF by name; its data context is the imported view model, and its tab
 * control is reset to the first tab whenever the control loads.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("AdHocDecontaminationView")]
    public partial class AdHocDecontaminationView : UserControl
    {
        public AdHocDecontaminationView()
        {
            InitializeComponent();
            // This call has to come after InitializeComponent, which creates tabDetails from the
            // XAML.
            this.tabDetails.FixTabItemSizes();
            this.Loaded += this.OnLoad;
        }

        [Import]
        public IAdHocDecontaminationViewModel ViewModel
        {
            set { DataContext = value; }
        }

        private void OnLoad(object sender, RoutedEventArgs args)
        {
            (tabDetails.Items[0] as TabItem).IsSelected = true;
        }
    }
}
