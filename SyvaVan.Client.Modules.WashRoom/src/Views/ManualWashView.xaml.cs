/*
 * WPF control exported to MEF under "ManualWashView"; the imported view model serves as its
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("ManualWashView")]
    public partial class ManualWashView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML before MEF fills the property import.
        /// </summary>
        public ManualWashView()
        {
            this.InitializeComponent();
        }
        [Import]
        public IManualWashViewModel ViewModel
        { set { DataContext = value; } }
    }
}
