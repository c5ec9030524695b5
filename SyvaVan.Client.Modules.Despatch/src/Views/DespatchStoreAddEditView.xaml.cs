namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchStoreAddEditView.xaml
    /// </summary>
    [Export("DespatchStoreAddEditView")]
    public partial class DespatchStoreAddEditView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchStoreAddEditView class.
        /// </summary>
        public DespatchStoreAddEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchStoreAddEditViewModel ViewModel
        {
            // The injected IDespatchStoreAddEditViewModel becomes the binding source for the whole
            // XAML tree, since DataContext is inherited by child elements.
            set { this.DataContext = value; }
        }
    }
}
