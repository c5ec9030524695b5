/*
 * Code-behind for the printer selection child window; the constructor loads its XAML, and the
 * class registers a ConfirmationTemplate dependency property holding a DataTemplate.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{
    /// <summary>
    /// Interaction logic for SelectPrinterChildWindow.xaml
    /// </summary>
    public partial class SelectPrinterChildWindow : ChildWindow
    {
        public SelectPrinterChildWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is null and no CLR wrapper exists, so XAML or SetValue supplies it.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(SelectPrinterChildWindow), new PropertyMetadata(null));
    }
}
