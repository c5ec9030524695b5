/*
 * Code-behind for the ChildWindow used to choose how many copies to print.
 * PrintQuantityChildWindowAction creates it when no window has been supplied and sets the
 * Confirmation as its DataContext.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.LoanKit.Interactivity
{
    /// <summary>
    /// Interaction logic for PrintQuantityChildWindow.xaml
    /// </summary>
    public partial class PrintQuantityChildWindow : ChildWindow
    {
        #region Constructor(s)
        public PrintQuantityChildWindow()
        {
            // Builds the content defined in the matching XAML; it has to run before the window is
            // shown.
            this.InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Used to identify Confirmation style
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
           DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(PrintQuantityChildWindow), new PropertyMetadata(null));
        #endregion
    }
}
