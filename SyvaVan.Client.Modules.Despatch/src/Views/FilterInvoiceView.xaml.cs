namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for FilterInvoiceView.xaml
    /// </summary>
    [Export("FilterInvoiceView")]
    public partial class FilterInvoiceView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the FilterInvoiceView class.
        /// </summary>
        public FilterInvoiceView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IFilterInvoiceViewModel ViewModel
        {
            // Typed as the interface IFilterInvoiceViewModel, so one exported implementation
            // satisfies it; two exports of that interface would fail composition.
            set { this.DataContext = value; }
        }
    }
}
