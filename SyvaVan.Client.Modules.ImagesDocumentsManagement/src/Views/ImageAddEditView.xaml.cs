/*
 * Hosts the image add/edit screen; MEF sets the imported view model as the DataContext, which the
 * XAML bindings then read.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for ImageAddEditView.xaml
    /// </summary>
    [Export("ImageAddEditView")]
    public partial class ImageAddEditView : UserControl
    {
        public ImageAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IImageAddEditViewModel ViewModel
        {
            // Write-only, because the view model is only ever handed to binding.
            set
            {
                DataContext = value;
            }
        }
    }
}
