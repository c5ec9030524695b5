namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchMainView.xaml
    /// </summary>
    [Export("DespatchMainView")]
    public partial class DespatchMainView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchMainView class.
        /// </summary>
        public DespatchMainView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchMainViewModel ViewModel
        {
            // The view model arrives through MEF property injection once the part is composed,
            // replacing whatever DataContext the XAML may have set.
            set { this.DataContext = value; }
        }
    }
}
