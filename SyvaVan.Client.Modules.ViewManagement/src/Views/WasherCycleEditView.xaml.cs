/*
 * Hosts the washer cycle edit screen as a MEF export under a string contract; its data context is
 * the view model that MEF injects.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    /// <summary>
    /// Interaction logic for WasherCycleEditView.xaml
    /// </summary>
    [Export("WasherCycleEditView")]
    public partial class WasherCycleEditView : UserControl
    {
        public WasherCycleEditView()
        {
            this.InitializeComponent();
        }        

        /// <summary>
        /// Set-only import: MEF assigns the view model after construction, and XAML bindings then
        /// resolve against it through DataContext.
        /// </summary>
        [Import]
        public IWasherCycleEditViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
