/*
 * A user control exported to MEF as "ActiveChambersAddItemView"; its markup binds to the view
 * model that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("ActiveChambersAddItemView")]
    public partial class ActiveChambersAddItemView : UserControl
    {
        public ActiveChambersAddItemView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IActiveChambersAddItemViewModel ViewModel
        {
            // There is no getter, so once injected, the view model is reachable only through
            // DataContext.
            set { this.DataContext = value; }
        }
    }
}
