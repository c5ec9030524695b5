/*
 * Code-behind for the AutoclaveOutOfServiceView XAML, exported by contract name; its only job is
 * to hand the imported view model to the bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{
    [Export("AutoclaveOutOfServiceView")]
    public partial class AutoclaveOutOfServiceView : UserControl
    {
        public AutoclaveOutOfServiceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF assigns this once the parts are composed, which replaces any earlier DataContext.
        /// </summary>
        [Import]
        public IAutoclaveOutOfServiceViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
