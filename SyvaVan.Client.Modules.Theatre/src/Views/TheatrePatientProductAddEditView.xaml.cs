/*
 * Code-behind for a control exported to MEF under the contract "TheatrePatientProductAddEditView".
 * The imported view model becomes DataContext, so the markup's bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatrePatientProductAddEditView")]
    public partial class TheatrePatientProductAddEditView : UserControl
    {
        public TheatrePatientProductAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePatientProductAddEditViewModel ViewModel
        {
            // The property is set-only, so the view model is held only by DataContext.
            set { DataContext = value; }
        }
    }
}
