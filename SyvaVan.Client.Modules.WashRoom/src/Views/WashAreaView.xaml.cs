/*
 * Hosts the wash area screen: MEF builds a new instance on each request and injects the
 * IWashAreaViewModel, which the setter makes the DataContext for bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    /// <summary>
    /// Interaction logic for WashAreaView.xaml
    /// </summary>
    [Export("WashAreaView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class WashAreaView : UserControl
    {
        public WashAreaView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWashAreaViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
