/*
 * Code-behind for the transfer print dialog; the constructor loads the window's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    public partial class DespatchPrintTransferChildWindow : Microsoft.Windows.Controls.ChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so the template defaults to null until one is set.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(DespatchPrintTransferChildWindow), null);

        public DespatchPrintTransferChildWindow()
        {
            InitializeComponent();
        }
    }
}
