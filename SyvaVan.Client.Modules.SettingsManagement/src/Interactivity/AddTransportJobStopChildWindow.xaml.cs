/*
 * Code-behind for the add transport job stop child window; the constructor loads its XAML, and the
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
    /// Interaction logic for AddTransportJobStopChildWindow.xaml
    /// </summary>
    public partial class AddTransportJobStopChildWindow : ChildWindow
    {
        public AddTransportJobStopChildWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is null and no CLR wrapper exists, so XAML or SetValue supplies the
        /// template.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(AddTransportJobStopChildWindow), new PropertyMetadata(null));
    }
}
