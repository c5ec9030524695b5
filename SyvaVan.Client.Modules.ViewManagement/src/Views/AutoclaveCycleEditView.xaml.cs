/*
 * A user control exported to MEF as "AutoclaveCycleEditView"; its XAML binds to the view model
 * that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("AutoclaveCycleEditView")]
    public partial class AutoclaveCycleEditView : UserControl
    {
        public AutoclaveCycleEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IAutoclaveCycleEditViewModel ViewModel
        {
            // MEF sets this during composition, and assigning DataContext lets every binding in
            // the markup resolve against it.
            set { this.DataContext = value; }
        }
    }
}
