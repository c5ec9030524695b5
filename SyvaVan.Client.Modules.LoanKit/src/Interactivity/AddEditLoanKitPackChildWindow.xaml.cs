/*
 * Code-behind for the Microsoft.Windows.Controls ChildWindow used to add or edit a loan kit pack.
 * AddEditLoanKitPackChildWindowAction creates it when no window has been supplied, then sets a
 * Confirmation as its DataContext.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.LoanKit.Interactivity
{
    /// <summary>
    /// Interaction logic for AddEditLoanKitPackChildWindow.xaml
    /// </summary>
    public partial class AddEditLoanKitPackChildWindow : ChildWindow
    {
        #region Constructor(s)
        public AddEditLoanKitPackChildWindow()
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
           DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(AddEditLoanKitPackChildWindow), new PropertyMetadata(null));
        #endregion
    }
}
