/*
 * A MEF-exported user control that shows the imported full-image view model by making it the
 * DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    [Export("FullImageView")]
    public partial class FullImageView : UserControl
    {
        public FullImageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set-only. Assigning the view model replaces the DataContext, so every binding in the
        /// view re-resolves against it.
        /// </summary>
        [Import]
        public IFullImageViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
