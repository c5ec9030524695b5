/*
 * Code-behind exported to MEF under "LinenAlertView", whose imported view model becomes the
 * DataContext for its XAML.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for LinenAlertView.xaml
    /// </summary>
    [Export("LinenAlertView")]
    public partial class LinenAlertView
    {
        public LinenAlertView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only import after the constructor runs.
        /// </summary>
        [Import]
        public ILinenAlertViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
