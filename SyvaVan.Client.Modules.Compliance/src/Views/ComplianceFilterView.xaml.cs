/*
 * Hosts the compliance filter controls, exported by MEF under the name "ComplianceFilterView"; the
 * injected view model becomes the DataContext that the XAML bindings read.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Compliance.ViewModels;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Compliance.Views
{
    /// <summary>
    /// Interaction logic for ComplianceFilterView.xaml
    /// </summary>
    [Export("ComplianceFilterView")]
    public partial class ComplianceFilterView : UserControl
    {
        public ComplianceFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IComplianceFilterViewModel ViewModel
        {
            // Set-only: the view never reads the model back, so data bindings are its only
            // consumer.
            set
            {
                this.DataContext = value;
            }
        }
    }
}
