/*
 * Connects the transfer point selection XAML to the ISelectTransferPointViewModel that MEF
 * imports, through DataContext alone.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for SelectTransferPointView.xaml
    /// </summary>
    [Export("SelectTransferPointView")]
    public partial class SelectTransferPointView : UserControl
    {
        public SelectTransferPointView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No getter exists, so code-behind cannot reach the view model except by casting
        /// DataContext.
        /// </summary>
        [Import]
        public ISelectTransferPointViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
