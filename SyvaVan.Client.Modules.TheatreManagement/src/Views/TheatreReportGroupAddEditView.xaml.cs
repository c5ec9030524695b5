/*
 * Code-behind for the report group add/edit view. It is exported under the contract name
 * "TheatreReportGroupAddEditView" so it can be resolved by that name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;

namespace SyvaVan.Client.Modules.TheatreManagement.Views
{
    /// <summary>
    /// Interaction logic for TheatreReportGroupAddEditView.xaml
    /// </summary>
    [Export("TheatreReportGroupAddEditView")]
    public partial class TheatreReportGroupAddEditView : UserControl
    {
        public TheatreReportGroupAddEditView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only property with the imported view model, and that view model
        /// becomes the view's DataContext for binding.
        /// </summary>
        [Import]
        public ITheatreReportGroupAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
