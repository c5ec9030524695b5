/*
 * Code-behind for the print options dialog; the constructor loads the window's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    public partial class DespatchPrintOptionChildWindow : Microsoft.Windows.Controls.ChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so the template defaults to null until one is set.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(DespatchPrintOptionChildWindow), null);

        public DespatchPrintOptionChildWindow()
        {
            InitializeComponent();
        }
    }
}
