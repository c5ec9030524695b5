/*
 * Code-behind exported to MEF as "LinenUsageView"; the imported view model is set as the
 * DataContext the XAML binds against.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for LinenUsageView.xaml
    /// </summary>
    [Export("LinenUsageView")]
    public partial class LinenUsageView
    {
        public LinenUsageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction; it has no getter.
        /// </summary>
        [Import]
        public ILinenUsageViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
