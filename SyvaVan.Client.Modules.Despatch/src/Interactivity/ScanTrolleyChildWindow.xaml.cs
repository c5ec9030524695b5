using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    public partial class ScanTrolleyChildWindow : Microsoft.Windows.Controls.ChildWindow
    {
        /// <summary>
        /// Specifies the template used to display a confirmation message and buttons.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(ScanTrolleyChildWindow), null);

        /// <summary>
        /// InitializeComponent builds the XAML tree, including the txtScan text box; the data
        /// context is set later by the action.
        /// </summary>
        public ScanTrolleyChildWindow()
        {
            InitializeComponent();
        }
    }
}
