/*
 * Code-behind for the autoclave cycle reset management screen, exported by name and bound to an
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveCycleResetManagementView")]
    public partial class AutoclaveCycleResetManagementView : UserControl
    {
        public AutoclaveCycleResetManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// This is write-only injection: MEF assigns the view model, and the view exposes it only
        /// through DataContext.
        /// </summary>
        [Import]
        public IAutoclaveCycleResetManagementViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
