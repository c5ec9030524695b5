/*
 * Hosts the washer note management screen as a MEF export under a string contract; MEF injects its
 * view model as the data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    /// <summary>
    /// Interaction logic for WasherNoteManagementView.xaml
    /// </summary>
    [Export( "WasherNoteManagementView")]
    public partial class WasherNoteManagementView : UserControl
    {
        public WasherNoteManagementView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Set-only import: MEF assigns the view model after construction, and it becomes the
        /// DataContext that the XAML bindings use.
        /// </summary>
        [Import]
        public IWasherNoteManagementViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
