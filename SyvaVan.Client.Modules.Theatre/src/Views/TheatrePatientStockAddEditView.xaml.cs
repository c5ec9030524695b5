/*
 * Code-behind for a control exported to MEF under the contract "TheatrePatientStockAddEditView".
 * The injected view model is assigned as DataContext for the control's data bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatrePatientStockAddEditView")]
    public partial class TheatrePatientStockAddEditView : UserControl
    {
        public TheatrePatientStockAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePatientStockAddEditViewModel ViewModel
        {
            // There is no getter, so the value is reachable only through DataContext.
            set { DataContext = value; }
        }
    }
}
