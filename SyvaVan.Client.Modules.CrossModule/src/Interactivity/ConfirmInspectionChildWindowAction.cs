/*
 * Gives the popup action base class the window it shows for an inspection confirmation request.
 * GetChildWindow rejects any notification that is not a Confirmation. It uses the window assigned
 * to ChildWindow if there is one, or else a newly built ConfirmInspectionChildWindow. It then sets
 * the confirmation as that window's DataContext, so the window's bindings read and update it.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class ConfirmInspectionChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof (ChildWindow), typeof (ConfirmInspectionChildWindowAction),
                new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow) GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // Null and non-Confirmation notifications both reach this throw, because the as-cast
            // returns null for each.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // An assigned ChildWindow instance is reused for every request; without one, each call
            // creates a new default window.
            var childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;

            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new ConfirmInspectionChildWindow();
        }
    }
}
