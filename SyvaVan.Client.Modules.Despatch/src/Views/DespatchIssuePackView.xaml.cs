namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchIssuePackView.xaml
    /// </summary>
    [Export("DespatchIssuePackView")]
    public partial class DespatchIssuePackView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchIssuePackView class.
        /// </summary>
        public DespatchIssuePackView()
        {
            // Built by MEF under the contract name "DespatchIssuePackView"; whoever requests the
            // view must use this exact string, not the type.
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchIssueViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
