namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Regions;
    using ViewModels;

    /// <summary>
    /// Interaction logic for MenuItemView.xaml
    /// </summary>
    [Export]
    [ViewSortHint("05")]
    public partial class MenuItemView : UserControl
    {
        /// <summary>
        /// Sets the view model (done this way for MEF).
        /// </summary>
        [Import]
        public IMenuItemViewModel ViewModel
        {
            // Declared before the constructor, yet MEF still sets it only after construction has
            // finished.
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Initializes a new instance of the MenuItemView class.
        /// </summary>
        public MenuItemView()
        {
            // ViewSortHint compares strings, so "05" sorts before "10" while a bare "5" would sort
            // after it.
            this.InitializeComponent();
        }
    }
}
