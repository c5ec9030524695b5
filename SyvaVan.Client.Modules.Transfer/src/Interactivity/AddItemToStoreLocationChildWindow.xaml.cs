/*
 * Provides the popup window for adding an item to a store location, and the trigger action that
 * shows it. The action's GetChildWindow takes the notification raised by an interaction request
 * and requires it to be a Confirmation. It then uses the window set through the ChildWindow
 * property, or a fresh AddItemToStoreLocationChildWindow if none is set, and binds the
 * confirmation as that window's data context. OffsiteStoreLocationSelection is a plain holder for
 * a chosen location, the locations to choose from, and a scanned code.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.Transfer.Interactivity
{
    public partial class AddItemToStoreLocationChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so it has no default value or change callback.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register(
            "ConfirmationTemplate",
            typeof(DataTemplate),
            typeof(AddItemToStoreLocationChildWindow),
            null);

        public AddItemToStoreLocationChildWindow()
        {
            InitializeComponent();
        }
    }

    public sealed class AddItemToStoreLocationChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(AddItemToStoreLocationChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // Any other notification type, and null, throws ArgumentException before any window is
            // chosen.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A window supplied through ChildWindow wins. Otherwise a new window is built on every
            // call, so no state carries over between popups.
            ChildWindow childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new AddItemToStoreLocationChildWindow();
        }
    }

    public sealed class OffsiteStoreLocationSelection
    {
        public ForeignKeyItem SelectedStoreLocation { get; set; }
        public IEnumerable<ForeignKeyItem> OffsiteStoreLocations { get; set; }
        public string ScannedCode { get; set; }
    }
}
