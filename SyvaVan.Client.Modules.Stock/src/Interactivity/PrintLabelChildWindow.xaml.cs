/*
 * Supplies the popup that a Prism interaction request shows for printing a label. GetChildWindow
 * accepts only a Confirmation notification and takes the window assigned to the ChildWindow
 * property, or else creates a new PrintLabelChildWindow. It binds that window to the confirmation
 * through DataContext, which lets the window's controls read and change it.
 * PopupChildWindowActionBase does the showing and closing.
 */
namespace SyvaVan.Client.Modules.Stock.Interactivity
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Windows.Controls;

    using SyvaVan.Client.Infrastructure.Interactivity;

    #endregion

    public partial class PrintLabelChildWindow : ChildWindow
    {
        public PrintLabelChildWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The null default leaves no template in effect until XAML or code assigns one.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
              DependencyProperty.Register(
              "ConfirmationTemplate",
                typeof(DataTemplate),
                typeof(PrintLabelChildWindow),
                // Set the default DataTemplate.
                new PropertyMetadata(null)
            );
    }

    public sealed class PrintLabelChildWindowAction : PopupChildWindowActionBase
    {
        // Using a DependencyProperty as the backing store for ChildWindow.
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(PrintLabelChildWindowAction), new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get => (ChildWindow)GetValue(ChildWindowProperty);
            set => SetValue(ChildWindowProperty, value);
        }

        /// <summary>
        /// Any notification that is not a Confirmation, including null, becomes null after the
        /// as-cast and raises the ArgumentException.
        /// </summary>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            if (confirmation == null)
            {
                throw new System.ArgumentException("Expected a non-null confirmation");
            }

            // An assigned ChildWindow is handed back on every call. Only when it is null is a new
            // PrintLabelChildWindow created per call.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation; // An easy way to bind the window to the view model - other methods could be employed here instead.

            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new PrintLabelChildWindow();
        }
    }
}
