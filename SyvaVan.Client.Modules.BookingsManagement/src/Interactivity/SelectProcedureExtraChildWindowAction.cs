namespace SyvaVan.Client.Modules.BookingsManagement.Interactivity
{
    using Microsoft.Windows.Controls;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using SyvaVan.Client.Infrastructure.Interactivity;
    using System.Windows;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Pops up a child window for selecting procedure extras.
    /// </summary>
    public sealed class SelectProcedureExtraChildWindowAction : PopupChildWindowActionBase
    {
        /// <summary>
        /// Identifies the <see cref="ChildWindow"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register(
            "ChildWindow",
            typeof(ChildWindow),
            typeof(SelectProcedureExtraChildWindowAction),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the <see cref="ChildWindow"/> to act as a pop-up window
        /// </summary>
        /// <value>A <see cref="ChildWindow"/> object.</value>
        public ChildWindow ChildWindow
        {
            // The value is held as a dependency property so it can be set by binding in XAML as
            // well as from code.
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        /// <summary>
        /// Display a window as a modal dialog.
        /// </summary>
        /// <param name="notification">The <see cref="Notification"/> containing content to display in a new window.</param>
        /// <returns>The <see cref="ChildWindow"/> to display.</returns>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            // Any notification that is not a Confirmation, including null, is rejected here, so
            // callers must raise this action with a Confirmation.
            var confirmation = notification as Confirmation;

            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A window set through the ChildWindow property is reused for every request; a new
            // default window is built only when none has been set.
            var childWindow = this.ChildWindow ?? this.CreateDefaultWindow(confirmation);
            // The confirmation itself becomes the DataContext, so bindings in the window must
            // target Confirmation members such as Content, not the content object directly.
            childWindow.DataContext = confirmation;

            return childWindow;
        }

        /// <summary>
        /// Creates a default ChildWindow to be used as a pop-up window if one has not been specified.
        /// </summary>
        /// <param name="notification">The <see cref="Notification"/> containing content to display in a new window.</param>
        /// <returns>The <see cref="ChildWindow"/> to use as a default window.</returns>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            // The notification argument is not used, so the default window is the same whatever is
            // being confirmed.
            return new SelectProcedureExtraChildWindow();
        }

        /// <summary>
        /// Data class for the view-model to show.
        /// </summary>
        public sealed class SelectProcedureExtraContent
        {
            /// <summary>
            /// Gets or sets a value indicating whether this instance is child
            /// </summary>
            /// <value><c>true</c> if this instance is child; otherwise, <c>false</c>.</value>
            public bool IsProcedureExtraChild { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether [remove procedure extra].
            /// </summary>
            /// <value><c>true</c> if [remove procedure extra]; otherwise, <c>false</c>.</value>
            public bool IsRemoveProcedureExtra { get; set; }

            /// <summary>
            /// Gets or sets the procedure extras.
            /// </summary>
            /// <value>The procedure extras.</value>
            public List<SelectProcedureExtraData> ProcedureExtras { get; set; }
        }

        /// <summary>
        /// Data class for the view-model to show.
        /// </summary>
        public sealed class SelectProcedureExtraData
        {
            /// <summary>
            /// Gets or sets the identifier.
            /// </summary>
            /// <value>The identifier.</value>
            public Guid Id { get; set; }
            /// <summary>
            /// Gets or sets the description.
            /// </summary>
            /// <value>The description.</value>
            public string Description { get; set; }
            /// <summary>
            /// Gets or sets the supplier.
            /// </summary>
            /// <value>The supplier.</value>
            public string Supplier { get; set; }
            /// <summary>
            /// Gets or sets a value indicating whether the instance has child extras.
            /// </summary>
            /// <value><c>true</c> if this instance is child extras; otherwise, <c>false</c>.</value>
            public bool HasChildExtras { get; set; }
            /// <summary>
            /// Gets or sets a value indicating whether this instance is selected.
            /// </summary>
            /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
            public bool IsSelected { get; set; }
            /// <summary>
            /// Gets or sets a value indicating whether this instance is default.
            /// </summary>
            /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
            public bool? IsDefault { get; set; }
        }
    }
}
