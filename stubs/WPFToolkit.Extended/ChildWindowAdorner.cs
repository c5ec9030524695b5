// Part of the stand-in for the Extended WPF Toolkit's ChildWindow: holds a ChildWindow that no
// view holds over the content of the main window, sized to cover it.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Microsoft.Windows.Controls
{
    internal sealed class ChildWindowAdorner : Adorner
    {
        private ChildWindow _childWindow;

        public ChildWindowAdorner(UIElement adornedElement, ChildWindow childWindow)
            : base(adornedElement)
        {
            _childWindow = childWindow;
            AddVisualChild(childWindow);
        }

        protected override int VisualChildrenCount
        {
            get { return _childWindow == null ? 0 : 1; }
        }

        /// <summary>
        /// Lets go of the child window so that it can be shown again later.
        /// </summary>
        public void Detach()
        {
            if (_childWindow != null)
            {
                RemoveVisualChild(_childWindow);
                _childWindow = null;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _childWindow;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var size = AdornedElement.RenderSize;
            if (_childWindow != null)
            {
                _childWindow.Measure(size);
            }

            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_childWindow != null)
            {
                _childWindow.Arrange(new Rect(finalSize));
            }

            return finalSize;
        }
    }
}
