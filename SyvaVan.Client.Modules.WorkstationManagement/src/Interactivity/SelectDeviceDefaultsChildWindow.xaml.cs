using System;
using System.Windows;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.WorkstationManagement.Interactivity
{
    public partial class SelectDeviceDefaultsChildWindow : ChildWindow
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectDeviceDefaultsChildWindow()
        {
            this.InitializeComponent();
        }

        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register(
          "ConfirmationTemplate", typeof(DataTemplate), typeof(SelectDeviceDefaultsChildWindow), new PropertyMetadata(null));

        #endregion
    }

    public class SelectDeviceDefaultsChildWindowAction : PopupChildWindowActionBase
    {
        /// <summary>
        /// A custom child window to be shown in response to the notification. If null, a default window is used.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty = DependencyProperty.Register(
          "ChildWindow", typeof(ChildWindow), typeof(SelectDeviceDefaultsChildWindowAction), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the value for the <see cref="ChildWindowProperty"/> dependency property.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { this.SetValue(ChildWindowProperty, value); }
        }

        /// <summary>
        /// Returns the window to display as a popup. If a custom child window has been defined, it is used as a host for the notification.
        /// Otherwise, the default device defaults window is used to display the confirmation.
        /// </summary>
        /// <param name="notification">The notification to display to the user.</param>
        /// <returns>The window to display to the user.</returns>
        protected override ChildWindow GetChildWindow(Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            var typedNotification = notification as Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation;
            if (typedNotification == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow childWindow = this.ChildWindow ?? this.CreateDefaultWindow(typedNotification);
            childWindow.DataContext = typedNotification;

            // The handler is added on every call, so a reused custom window gains one more Closing
            // handler each time it is shown.
            childWindow.Closing += (s, e) =>
            {
                // The validity check applies only when the content is a DeviceDefaultsViewModel;
                // any other content closes without it.
                var deviceDefaultsViewModel = typedNotification.Content as DeviceDefaultsViewModel;
                // Cancelling is done only when the user confirmed, so closing with cancel always
                // goes through even if the data is invalid.
                if (typedNotification.Confirmed && deviceDefaultsViewModel != null && !deviceDefaultsViewModel.IsValid)
                {
                    // Keeps the window open so the user can correct the invalid defaults.
                    e.Cancel = true;
                    // Resets the flag so that an invalid confirm is not left recorded as accepted
                    // while the dialog stays open.
                    typedNotification.Confirmed = false;
                }
            };

            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            return new SelectDeviceDefaultsChildWindow();
        }
    }
}
