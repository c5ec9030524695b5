/*
 * User control that MEF exports by contract name; the container supplies a view model through a
 * write-only import, which becomes the binding source for its markup.
 */
using SyvaVan.Client.Modules.Authorisation.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Authorisation.Views
{
    [Export("OperatorScanView")]
    public partial class OperatorScanView : UserControl
    {
        /// <summary>
        /// Initalises a new instance of the <see cref="OperatorScanView"/> class.
        /// </summary>
        public OperatorScanView()
        {
            // Loads the markup before MEF can fill the import.
            InitializeComponent();
        }

        [Import]
        public IOperatorScanViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
