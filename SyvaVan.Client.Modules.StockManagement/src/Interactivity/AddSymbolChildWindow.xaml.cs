/*
 * A ChildWindow used as the default popup for adding a symbol, with a ConfirmationTemplate
 * dependency property for a DataTemplate.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.StockManagement.Interactivity
{
    /// <summary>
    /// The AddSymbolChildWindow class.
    /// </summary>
    public partial class AddSymbolChildWindow : ChildWindow
    {
        public AddSymbolChildWindow()
        {
            // Loads the XAML layout that belongs to this partial class.
            InitializeComponent();
        }

        /// <summary>
        /// The ConfirmationTemplateProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(AddSymbolChildWindow), null);
    }
}
