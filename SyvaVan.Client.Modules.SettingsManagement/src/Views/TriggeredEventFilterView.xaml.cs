/*
 * Filter panel for triggered events, exported to MEF by contract name; the imported view model is
 * assigned as data context, and the property has no getter.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TriggeredEventFilterView")]
    public partial class TriggeredEventFilterView : UserControl
    {
        public TriggeredEventFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public ITriggeredEventFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
