/*
 * Code-behind for the autoclave failure note management screen, exported by name so a request for
 * that string returns this view.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveFailureNoteManagementView")]
    public partial class AutoclaveFailureNoteManagementView : UserControl
    {
        public AutoclaveFailureNoteManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The injected view model becomes the DataContext that the XAML bindings resolve against.
        /// </summary>
        [Import]
        public IAutoclaveFailureNoteManagementViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
