/*
 * Supplies the window that the popup action base class shows for an interaction request.
 * GetChildWindow accepts only a Confirmation. It takes the window assigned to ChildWindow, or
 * builds a new AddBatchWindow when none is set, and makes the confirmation that window's
 * DataContext so its bindings read it.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class AddBatchWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof (ChildWindow), typeof (AddBatchWindowAction),
                new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow) GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // The as-cast yields null both for a null notification and for any notification that
            // is not a Confirmation, so both cases throw here.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A window assigned through ChildWindow is returned again on every request, while the
            // default window is built fresh on each call.
            var childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;

            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new AddBatchWindow();
        }
    }
}
