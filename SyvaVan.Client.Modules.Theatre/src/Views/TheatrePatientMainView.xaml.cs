/*
 * Code-behind for a control exported to MEF as "TheatrePatientMainView". The container injects the
 * view model, which becomes DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatrePatientMainView")]
    public partial class TheatrePatientMainView : UserControl
    {
        public TheatrePatientMainView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePatientMainViewModel ViewModel
        {
            // The property is write-only and only assigns DataContext.
            set { DataContext = value; }
        }
    }
}
