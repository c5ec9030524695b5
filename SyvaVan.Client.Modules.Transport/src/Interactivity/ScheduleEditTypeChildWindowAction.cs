/*
 * Supplies the dialog for the schedule view model's edit-schedule interaction request. When the
 * request is raised, GetChildWindow takes the Confirmation and binds it as the data context of
 * either a window assigned in XAML or a new ScheduleEditTypeChildWindow. The base action then
 * shows that window, and the dialog writes its choice back into the same Confirmation.
 */
using System;
using System.Windows;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.Transport.Interactivity
{

    public sealed class ScheduleEditTypeChildWindowAction : PopupChildWindowActionBase
    {
        /// <summary>
        /// Optional window set from XAML; when it is left null, each request gets a new default
        /// ScheduleEditTypeChildWindow.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(ScheduleEditTypeChildWindowAction), null);

        protected override Microsoft.Windows.Controls.ChildWindow GetChildWindow(Notification notification)
        {
            // Only Confirmation is accepted, because the dialog binds to it and the caller reads
            // Confirmed and Content back from it.
            var confirmation = notification as Confirmation;
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            // The window binds to the Confirmation itself, so edits to its ScheduleEditType
            // content reach the view model's callback through that object.
            childWindow.DataContext = confirmation;

            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            ScheduleEditTypeChildWindow confirmationWindow = new ScheduleEditTypeChildWindow();

            return confirmationWindow;
        }
    }
}
