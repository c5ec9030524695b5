/*
 * Code-behind for the edit quantity dialog; the constructor loads the window's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    public partial class EditQuantityChildWindow : Microsoft.Windows.Controls.ChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so the template defaults to null.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(EditQuantityChildWindow), null);

        public EditQuantityChildWindow()
        {
            InitializeComponent();
        }
    }
}
