namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchCreditPackView.xaml
    /// </summary>
    [Export("DespatchCreditPackView")]
    public partial class DespatchCreditPackView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchCreditPackView class.
        /// </summary>
        public DespatchCreditPackView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchCreditPackViewModel ViewModel
        {
            // MEF sets this import after the constructor, so XAML bindings have no DataContext
            // until then; with no getter, callers cannot read it back.
            set { this.DataContext = value; }
        }
    }
}
