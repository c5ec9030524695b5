/*
 * Supplies a comment-prompt popup for a Prism Confirmation. GetChildWindow uses the window in
 * ChildWindow, or else a new MissingCommentChildWindow, and binds the confirmation as its
 * DataContext. MissingCommentChildWindowParameters is a plain holder of texts that can serve as
 * the confirmation content.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using System;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public class MissingCommentChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(MissingCommentChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // Both a null notification and a non-Confirmation notification come out of the as cast
            // as null and are rejected.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new MissingCommentChildWindow();
        }
    }

    /// <summary>
    /// Two label strings and a comment string, with no validation or defaults beyond null.
    /// </summary>
    public class MissingCommentChildWindowParameters
    {
        public string LabelText { get; set; }

        public string CommentLabelText { get; set; }

        public string Comment { get; set; }
    }
}
