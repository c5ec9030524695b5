/*
 * Shows compliance results in a grid and passes each change of selection to the view model that
 * MEF injects, which also serves as DataContext. When the progress bar loads, its template's glow
 * element is hidden.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Compliance.ViewModels;

namespace SyvaVan.Client.Modules.Compliance.Views
{
    [Export("ComplianceView")]
    public partial class ComplianceView : UserControl
    {
        public ComplianceView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IComplianceViewModel ViewModel
        {
            // The cast throws InvalidCastException if DataContext has been replaced with an object
            // of another type.
            get { return (IComplianceViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The whole selection is sent as a list so multiple selected rows reach the view
            // model; if SelectedItems were not an IList, null would be passed.
            var selectedvalues = resultsGrid.SelectedItems as IList;
            ViewModel.SetSelectedResults(selectedvalues);
        }

        private void ProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ProgressBar progressBar = (ProgressBar)sender;
                // FindName searches the bar's control template by part name and returns null when
                // the template lacks that part, hence the check below.
                var glowRect = progressBar.Template.FindName("PART_GlowRect", progressBar) as FrameworkElement;

                if (glowRect != null)
                {
                    glowRect.Visibility = Visibility.Hidden;
                }
            }
            catch { }
        }
    }
}
