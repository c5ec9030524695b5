/*
 * Code-behind exported to MEF as "RegisterLinenView"; its imported view model is assigned as the
 * DataContext for its XAML.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for RegisterLinenView.xaml
    /// </summary>
    [Export("RegisterLinenView")]
    public partial class RegisterLinenView
    {
        public RegisterLinenView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after the constructor; it has no getter.
        /// </summary>
        [Import]
        public IRegisterLinenViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
