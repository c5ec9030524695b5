/*
 * Code-behind for a ChildWindow whose markup loads in the constructor; it registers a
 * ConfirmationTemplate dependency property of type DataTemplate that defaults to null.
 */
using System.Windows;
using Microsoft.Windows.Controls;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Compliance.Interactivity
{
    public partial class SelectFilterItemsChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register(
                "ConfirmationTemplate",
                typeof(DataTemplate),
                typeof(SelectFilterItemsChildWindow),
                new PropertyMetadata(null));

        public SelectFilterItemsChildWindow()
        {
            // Loads the XAML-defined content, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
