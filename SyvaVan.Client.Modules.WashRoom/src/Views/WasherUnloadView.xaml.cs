/*
 * WPF control exported to MEF as "WasherUnloadView"; MEF injects its view model, and the setter
 * stores it as the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WasherUnloadView")]
    public partial class WasherUnloadView : UserControl
    {
        /// <summary>
        /// The XAML is loaded here, before MEF sets the import.
        /// </summary>
        public WasherUnloadView()
        {
            InitializeComponent();
        }
        [Import]
        public IWasherUnloadViewModel ViewModel
        { set { DataContext = value; } }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
