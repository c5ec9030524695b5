/*
 * Code-behind for the active washers screen, exported to MEF by name and given its view model
 * through property injection.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("ActiveWashersView")]
    public partial class ActiveWashersView : UserControl
    {
        public ActiveWashersView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Assigning DataContext here is what connects the bindings in the XAML to the view model.
        /// </summary>
        [Import]
        public IActiveWashersViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
