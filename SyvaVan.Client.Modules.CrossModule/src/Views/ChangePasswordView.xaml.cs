/*
 * User control exported to MEF by name and bound to its imported view model, which shows both
 * password fields in plain text only while the mouse is held down. A press swaps the hidden inputs
 * for the visible ones, and a release or the pointer leaving swaps them back.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("ChangePasswordView")]
    public partial class ChangePasswordView : UserControl
    {
	public ChangePasswordView() { InitializeComponent(); }

        [Import]
        public IChangePasswordViewModel ViewModel
        {
	    set { DataContext = value; }
        }

        private void ShowPassword_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
	    ShowPasswordFunction();
        }

        private void ShowPassword_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
	    HidePasswordFunction();
        }

        /// <summary>
        /// Leaving also hides the passwords, because a release outside the element would not raise
        /// PreviewMouseUp here and the passwords would stay shown.
        /// </summary>
        private void ShowPassword_MouseLeave(object sender, MouseEventArgs e)
        {
	    HidePasswordFunction();
        }

        private void ShowPasswordFunction()
        {
            PasswordShow.Visibility = Visibility.Visible;
            PasswordHidden.Visibility = Visibility.Collapsed;
            ConfirmPasswordShow.Visibility = Visibility.Visible;
            ConfirmPasswordHidden.Visibility = Visibility.Collapsed;
        }

        private void HidePasswordFunction()
        {
            PasswordShow.Visibility = Visibility.Collapsed;
            PasswordHidden.Visibility = Visibility.Visible;
            ConfirmPasswordShow.Visibility = Visibility.Collapsed;
            ConfirmPasswordHidden.Visibility = Visibility.Visible;
        }
    }
}
