/*
 * Code-behind exported to MEF as "AddLinenView", whose imported view model is set as its
 * DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for AddLinenView.xaml
    /// </summary>
    [Export("AddLinenView")]
    public partial class AddLinenView
    {
        public AddLinenView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this import after InitializeComponent has run, so bindings resolve once
        /// composition completes.
        /// </summary>
        [Import]
        public IAddLinenViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
