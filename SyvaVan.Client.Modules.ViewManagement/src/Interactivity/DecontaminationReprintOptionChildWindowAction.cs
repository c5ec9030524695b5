/*
 * Supplies the popup window for an interaction request. When a Confirmation notification arrives,
 * it returns either the window assigned through the ChildWindow dependency property or a new
 * DecontaminationReprintOptionChildWindow. It then makes the confirmation that window's data
 * context so the window's bindings can reach it.
 */
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.ViewManagement.Interactivity
{
    public sealed class DecontaminationReprintOptionChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty = DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(DecontaminationReprintOptionChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get
            {
                return (ChildWindow)GetValue(ChildWindowProperty);
            }
            set
            {
                SetValue(ChildWindowProperty, value);
            }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // Any notification that is not a Confirmation, including null, is rejected with
            // ArgumentException before a window is chosen.
            if (confirmation == null)
            {
                throw new System.ArgumentException("Expected a non-null confirmation");
            }

            // A window set in ChildWindow is reused on every call; a fresh window is built for
            // each call only when none is set.
            ChildWindow childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;

            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new DecontaminationReprintOptionChildWindow();
        }
    }
}
