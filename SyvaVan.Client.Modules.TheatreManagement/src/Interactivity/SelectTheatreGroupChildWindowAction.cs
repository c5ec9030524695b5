/*
 * Supplies the window a popup action shows for a Confirmation interaction request. This is the
 * window set through the ChildWindow property, or else a new SelectTheatreGroupChildWindow, with
 * the confirmation as its data context.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;


namespace SyvaVan.Client.Modules.TheatreManagement.Interactivity
{
    public sealed class SelectTheatreGroupChildWindowAction : PopupChildWindowActionBase
    {
        /// <summary>
        /// Lets XAML provide the window; null means a default one is built for each request.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow),
                                        typeof(SelectTheatreGroupChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // A null notification or any non-Confirmation type throws ArgumentException.
            if (confirmation == null)
                throw new ArgumentException("Expected a non-null confirmation");

            var confirmationWindow = ChildWindow ?? CreateDefaultWindow(confirmation);

            // A supplied window is reused, so each request overwrites its DataContext.
            confirmationWindow.DataContext = confirmation;

            return confirmationWindow;
        }

        ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new SelectTheatreGroupChildWindow();
        }
    }
}
