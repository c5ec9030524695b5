/*
 * Provides the edit-quantity popup and its trigger action. The action accepts only a Confirmation
 * notification, picks the window set through ChildWindow or else a new EditQuantityChildWindow,
 * and binds the confirmation as its data context. EditQuantityTransferData is the Confirmation
 * subtype that carries the quantity being edited and an optional information message.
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
    public partial class EditQuantityChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register(
            "ConfirmationTemplate",
            typeof(DataTemplate),
            typeof(EditQuantityChildWindow),
            null);

        public EditQuantityChildWindow()
        {
            InitializeComponent();
        }
    }

    public sealed class EditQuantityChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(EditQuantityChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // A null notification or a non-Confirmation notification throws ArgumentException.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A new window is created per call unless one was assigned through ChildWindow.
            ChildWindow childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new EditQuantityChildWindow();
        }
    }

    public sealed class EditQuantityTransferData : Confirmation
    {
        public int Quantity { get; set; }
        public string InformationMessage { get; set; }
        /// <summary>
        /// True only when InformationMessage has text. For example, null or "" gives false and "Low
        /// stock" gives true.
        /// </summary>
        public bool ShowInformationMessage { get { return !string.IsNullOrEmpty(InformationMessage); } }
    }
}
