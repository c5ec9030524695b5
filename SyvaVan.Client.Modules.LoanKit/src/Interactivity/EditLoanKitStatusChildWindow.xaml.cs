/*
 * Code-behind for the ChildWindow used to change a loan kit status.
 * EditLoanKitStatusChildWindowAction creates it when no window has been supplied and sets the
 * Confirmation as its DataContext.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.LoanKit.Interactivity
{
    /// <summary>
    /// Interaction logic for EditLoanKitStatusChildWindow.xaml
    /// </summary>
    public partial class EditLoanKitStatusChildWindow : ChildWindow
    {
        #region Constructor(s)
        public EditLoanKitStatusChildWindow()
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
           DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(EditLoanKitStatusChildWindow), new PropertyMetadata(null));
        #endregion
    }
}
