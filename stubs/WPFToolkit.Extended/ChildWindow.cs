// Stand-in for the Extended WPF Toolkit's ChildWindow: a plain ContentControl shown as an overlay
// over the main window. It carries the members the SyvaVan client uses: Caption, Show, Close and
// the Closing and Closed events.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// A window drawn inside the application: a caption bar with a close button above the content,
    /// centred on a shaded layer that covers what lies beneath. It stays collapsed until Show is
    /// called. A ChildWindow that is not placed in a view is shown over the content of the main
    /// window.
    /// </summary>
    [TemplatePart(Name = "PART_CloseButton", Type = typeof(ButtonBase))]
    public class ChildWindow : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(ChildWindow), new PropertyMetadata(null));

        private ButtonBase _closeButton;
        private ChildWindowAdorner _adorner;

        static ChildWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChildWindow), new FrameworkPropertyMetadata(typeof(ChildWindow)));
        }

        public ChildWindow()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Raised before the window closes; setting Cancel keeps it open.
        /// </summary>
        public event EventHandler<CancelEventArgs> Closing;

        /// <summary>
        /// Raised once the window has closed.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// The text of the caption bar.
        /// </summary>
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            if (_closeButton != null)
            {
                _closeButton.Click -= OnCloseButtonClick;
            }

            base.OnApplyTemplate();

            _closeButton = GetTemplateChild("PART_CloseButton") as ButtonBase;
            if (_closeButton != null)
            {
                _closeButton.Click += OnCloseButtonClick;
            }
        }

        /// <summary>
        /// Makes the window visible. A window that no view holds is first put over the content of
        /// the application's main window.
        /// </summary>
        public void Show()
        {
            if (Parent == null && VisualTreeHelper.GetParent(this) == null)
            {
                var mainWindow = Application.Current == null ? null : Application.Current.MainWindow;
                var owner = mainWindow == null ? null : mainWindow.Content as UIElement;
                var layer = owner == null ? null : AdornerLayer.GetAdornerLayer(owner);
                if (layer == null)
                {
                    throw new InvalidOperationException("A ChildWindow that no view holds needs a main window to be shown over.");
                }

                _adorner = new ChildWindowAdorner(owner, this);
                layer.Add(_adorner);
            }

            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Closes the window unless a Closing handler cancels; then hides it, takes it off the main
        /// window when Show put it there, and raises Closed.
        /// </summary>
        public void Close()
        {
            var args = new CancelEventArgs();
            var closing = Closing;
            if (closing != null)
            {
                closing(this, args);
            }

            if (args.Cancel)
            {
                return;
            }

            Visibility = Visibility.Collapsed;

            if (_adorner != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(_adorner.AdornedElement);
                if (layer != null)
                {
                    layer.Remove(_adorner);
                }

                _adorner.Detach();
                _adorner = null;
            }

            var closed = Closed;
            if (closed != null)
            {
                closed(this, EventArgs.Empty);
            }
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
