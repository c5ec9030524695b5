/*
 * Code-behind for the archived pack filter panel. MEF exports it under a string name, and its view
 * model is set as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("ArchivedPackFilterView")]
    public partial class ArchivedPackFilterView : UserControl
    {
        public ArchivedPackFilterView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// There is no getter, so code-behind cannot read the view model back through this
        /// property.
        /// </summary>
        [Import]
        public IArchivedPackFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
