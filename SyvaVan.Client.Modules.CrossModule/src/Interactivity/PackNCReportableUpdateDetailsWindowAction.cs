/*
 * Supplies the popup for a Prism Confirmation interaction. GetChildWindow returns the window in
 * ChildWindow, or else a new PackNCReportableUpdateDetailsWindow, with the confirmation as its
 * DataContext.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using System;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class PackNCReportableUpdateDetailsWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof (ChildWindow), typeof (PackNCReportableUpdateDetailsWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow) GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // The as cast turns a null notification and any non-Confirmation notification into
            // null, and both throw here.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A configured window is reused for every notification; a new default is made only
            // when none is set.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new PackNCReportableUpdateDetailsWindow();
        }
    }
}
