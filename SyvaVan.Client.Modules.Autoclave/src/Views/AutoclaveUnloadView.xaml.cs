/*
 * Code-behind for the XAML view exported as AutoclaveUnloadView; it does nothing but construct the
 * view and pass on its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("AutoclaveUnloadView")]
    public partial class AutoclaveUnloadView : UserControl
    {
        public AutoclaveUnloadView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF injects the IAutoclaveUnloadViewModel export here, and it becomes the binding
        /// source.
        /// </summary>
        [Import]
        public IAutoclaveUnloadViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
