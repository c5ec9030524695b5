/*
 * Code-behind for the XAML view exported as AutoclaveExtraProcessView; it holds no logic and gets
 * all behaviour through bindings to its injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("AutoclaveExtraProcessView")]
    public partial class AutoclaveExtraProcessView : UserControl
    {
        public AutoclaveExtraProcessView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by MEF during composition, after InitializeComponent has run.
        /// </summary>
        [Import]
        public IAutoclaveExtraProcessViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
