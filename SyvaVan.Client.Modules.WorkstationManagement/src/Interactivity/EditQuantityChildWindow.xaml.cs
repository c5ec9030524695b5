/*
 * Hosts the quantity-editing popup for a Prism interaction request. The action's GetChildWindow
 * demands a Confirmation and uses the ChildWindow property if it is set, or else a new
 * EditQuantityChildWindow. It assigns the confirmation to DataContext, so the window's bindings
 * work against the confirmation and its content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.WorkstationManagement.Interactivity
{
	public partial class EditQuantityChildWindow : ChildWindow
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public EditQuantityChildWindow()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Registered on this window with a null default and no CLR accessor here.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register(
          "ConfirmationTemplate", typeof(DataTemplate), typeof(EditQuantityChildWindow), new PropertyMetadata(null));

	    #endregion
    }

    public sealed class EditQuantityChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty = DependencyProperty.Register(
            "ChildWindow", typeof(ChildWindow), typeof(EditQuantityChildWindowAction), new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { this.SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            var typedNotification = notification as Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation;
            // Guards both a null argument and a Notification that is not a Confirmation, each
            // ending in ArgumentException.
            if (typedNotification == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow childWindow = this.ChildWindow ?? this.CreateDefaultWindow(typedNotification);
            // Set on every call, so a shared window from ChildWindow shows the latest confirmation
            // rather than one from an earlier request.
            childWindow.DataContext = typedNotification;
            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            return new EditQuantityChildWindow();
        }
    }
}
