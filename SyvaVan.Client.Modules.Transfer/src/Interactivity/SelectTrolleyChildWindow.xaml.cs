/*
 * Provides the trolley-selection popup and its trigger action. GetChildWindow requires a
 * Confirmation, uses the window assigned through ChildWindow if there is one, otherwise builds a
 * new SelectTrolleyChildWindow, and sets the confirmation as its data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.Transfer.Interactivity
{
    public partial class SelectTrolleyChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register(
            "ConfirmationTemplate",
            typeof(DataTemplate),
            typeof(SelectTrolleyChildWindow),
            null);

        public SelectTrolleyChildWindow()
        {
            InitializeComponent();
        }
    }

    public sealed class SelectTrolleyChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(SelectTrolleyChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // Null, or any notification that is not a Confirmation, throws ArgumentException.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // Without an assigned ChildWindow, every call yields a fresh window instance.
            ChildWindow childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new SelectTrolleyChildWindow();
        }
    }
}
