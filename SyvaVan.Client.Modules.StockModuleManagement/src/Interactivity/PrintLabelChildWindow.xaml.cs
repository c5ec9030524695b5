/*
 * Supplies the child window that opens when a print-label interaction request is raised with a
 * Prism Confirmation. PrintLabelChildWindowAction either reuses a window assigned to its
 * ChildWindow property or builds a new PrintLabelChildWindow. In both cases it makes the
 * confirmation the window's DataContext, which lets the window's bindings reach the confirmation.
 */
using System;
using System.Windows;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.StockModuleManagement.Interactivity
{
    /// <summary>
    /// Interaction logic for PrintLabelChildWindow.xaml
    /// </summary>
    public partial class PrintLabelChildWindow : ChildWindow
    {
        #region Public dependencies

        /// <summary>
        /// DataTemplate slot for the confirmation content. It is registered against
        /// PrintLabelChildWindow with a null default.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
       DependencyProperty.Register(
       "ConfirmationTemplate",
       typeof(DataTemplate),
       typeof(PrintLabelChildWindow),
       new PropertyMetadata(null));

        #endregion Public dependencies

        /// <summary>
        /// Default constructor
        /// </summary>
        public PrintLabelChildWindow()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction action whose GetChildWindow override is given the notification and returns the
    /// window to show.
    /// </summary>
    public sealed class PrintLabelChildWindowAction : PopupChildWindowActionBase
    {
      

        #region Public dependencies

        /// <summary>
        /// When set, this window instance is returned on every request instead of a newly created
        /// PrintLabelChildWindow.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
          DependencyProperty.Register(
          "ChildWindow",
          typeof(ChildWindow),
          typeof(PrintLabelChildWindowAction),
          new PropertyMetadata(null));

        #endregion Public dependencies

        #region Public Properties

        /// <summary>
        /// Gets or sets the child window Dependency Property.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }


        #endregion Public Properties




        /// <summary>
        /// Anything that is not a Confirmation, null included, throws an ArgumentException before
        /// any window is chosen.
        /// </summary>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            Confirmation confirmation = notification as Confirmation;
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // If ChildWindow is null, each call yields a fresh PrintLabelChildWindow. Assigning
            // the DataContext replaces any earlier DataContext on a reused window.
            ChildWindow childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;

            return childWindow;
        }

        /// <summary>
        /// The notification argument is not used. Every call constructs a new window.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new PrintLabelChildWindow();
        }
    }
}
