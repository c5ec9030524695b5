/*
 * Code-behind for the quantity-edit child window from XAML, adding a ConfirmationTemplate
 * dependency property that defaults to null.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.IAP.Interactivity
{
    public partial class EditQuantityChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
                                        typeof(EditQuantityChildWindow), new PropertyMetadata(null));

        public EditQuantityChildWindow()
        {
            // Creates the XAML-declared content; it runs before the window is returned by its
            // action.
            InitializeComponent();
        }
    }
}
