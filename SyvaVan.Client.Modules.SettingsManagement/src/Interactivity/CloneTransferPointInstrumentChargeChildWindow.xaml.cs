/*
 * Code-behind for the clone transfer point instrument charge child window; the constructor loads
 * its XAML, and the class registers a ConfirmationTemplate dependency property that holds a
 * DataTemplate.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{
    /// <summary>
    /// Interaction logic for CloneTransferPointInstrumentChargeChildWindow.xaml
    /// </summary>
    public partial class CloneTransferPointInstrumentChargeChildWindow : ChildWindow
    {
        public CloneTransferPointInstrumentChargeChildWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is null and no CLR wrapper is defined, so XAML or SetValue supplies the
        /// value.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(CloneTransferPointInstrumentChargeChildWindow), new PropertyMetadata(null));        
    }
}
