using System;
using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// The trigger action a view sets under an InteractionRequestTrigger: shows the child window a
    /// subclass supplies for the interaction request and calls the request's callback once that
    /// window has closed.
    /// </summary>
    public abstract class PopupChildWindowActionBase : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// Invoked with the InteractionRequestedEventArgs of the request; any other parameter is
        /// ignored.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            var args = parameter as InteractionRequestedEventArgs;
            if (args == null)
            {
                return;
            }

            ChildWindow childWindow = GetChildWindow(args.Context);
            Action callback = args.Callback;

            EventHandler handler = null;
            handler = (sender, e) =>
            {
                childWindow.Closed -= handler;
                callback();
            };
            childWindow.Closed += handler;

            childWindow.Show();
        }

        /// <summary>
        /// The window that shows the notification; its DataContext is set by the subclass.
        /// </summary>
        protected abstract ChildWindow GetChildWindow(Notification notification);
    }
}
