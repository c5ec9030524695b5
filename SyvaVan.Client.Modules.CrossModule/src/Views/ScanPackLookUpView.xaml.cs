/*
 * Loads the scan pack lookup XAML and binds it to the IScanPackLookUpViewModel imported by MEF.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for ScanPackLookUpView.xaml
    /// </summary>
    [Export("ScanPackLookUpView")]
    public partial class ScanPackLookUpView : UserControl
    {
        public ScanPackLookUpView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Replacing the view model later rebinds the whole control, since DataContext is
        /// reassigned.
        /// </summary>
        [Import]
        public IScanPackLookUpViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
