/*
 * A user control exported to MEF as "NonConformanceActionFilterView"; its XAML binds to the view
 * model that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("NonConformanceActionFilterView")]
    public partial class NonConformanceActionFilterView : UserControl
    {
        public NonConformanceActionFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public INonConformanceActionFilterViewModel ViewModel
        {
            // MEF supplies the value during composition, and because there is no getter, the view
            // model is kept only in DataContext.
            set { this.DataContext = value; }
        }
    }
}
