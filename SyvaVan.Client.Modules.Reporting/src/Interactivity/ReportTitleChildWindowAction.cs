/*
 * A Prism interaction-request action that supplies the child window shown for a Confirmation. It
 * uses the window set through its ChildWindow property if there is one, and otherwise creates a
 * new ReportTitleChildWindow. The window's DataContext is set to the confirmation so that its
 * bindings read the request's content.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.Reporting.Interactivity
{
    public sealed class ReportTitleChildWindowAction : PopupChildWindowActionBase
    {
        #region ChildWindowProperty

        /// <summary>
        /// This backs ChildWindow so it can be set or bound in XAML. The default of null means the
        /// default window is built instead.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(ReportTitleChildWindowAction), new PropertyMetadata(null));

        #endregion

        /// <summary>
        /// The child <see cref="Confirmation"/> window to show in the popup.
        /// </summary>
        /// <value>The child <see cref="Confirmation"/> window.</value>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // A plain Notification or a null argument throws here, so this action only serves
            // confirmation requests.
            if (confirmation == null) throw new ArgumentException("Expected a non-null confirmation");

            // A window assigned through ChildWindow is reused for every request, while the default
            // window is created fresh each time.
            var result = ChildWindow ?? CreateDefaultWindow(confirmation);
            result.DataContext = confirmation;

            return result;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new ReportTitleChildWindow();
        }
    }
}
