/*
 * Hosts the washer note add and edit screen as a MEF export under a string contract; MEF injects
 * its view model as the data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    /// <summary>
    /// Interaction logic for WasherNoteAddEditView.xaml
    /// </summary>
    [Export("WasherNoteAddEditView")]
    public partial class WasherNoteAddEditView : UserControl
    {
        public WasherNoteAddEditView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Set-only import: the injected view model becomes the DataContext that the XAML bindings
        /// read from, once MEF has built the view.
        /// </summary>
        [Import]
        public IWasherNoteAddEditViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
