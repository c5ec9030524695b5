/*
 * Code-behind for the decontamination filter panel, exported to MEF by name and bound to an
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("DecontaminationFilterView")]
    public partial class DecontaminationFilterView : UserControl
    {
        public DecontaminationFilterView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The injected view model becomes the DataContext, so the filter fields bind to its
        /// properties.
        /// </summary>
        [Import]
        public IDecontaminationFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
