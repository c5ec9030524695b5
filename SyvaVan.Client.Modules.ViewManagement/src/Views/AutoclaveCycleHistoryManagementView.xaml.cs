/*
 * Code-behind for the autoclave cycle history management screen. It is exported to MEF by name and
 * holds no logic of its own.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveCycleHistoryManagementView")]
    public partial class AutoclaveCycleHistoryManagementView : UserControl
    {
        public AutoclaveCycleHistoryManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF injects the view model here after construction and stores it as the DataContext for
        /// the XAML bindings.
        /// </summary>
        [Import]
        public IAutoclaveCycleHistoryManagementViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
