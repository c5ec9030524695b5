using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for FullImageWithZoomView.xaml
    /// </summary>
    [Export("FullImageWithZoomView")]
    public partial class FullImageWithZoomView : UserControl
    {
        /// <summary>
        /// Last mouse position inside SV; dragging scrolls by the difference from this point.
        /// </summary>
        private Point lastDragPoint;
        /// <summary>
        /// Extent width and height before a zoom change; a value above zero means the next
        /// ScrollChanged must restore the relative position, and it is reset to 0 after use.
        /// </summary>
        double preZoomWidth;
        double preZoomHeight;

        public FullImageWithZoomView()
        {
            InitializeComponent();
        }

        [Import]
        public IFullImageViewModel ViewModel
        {
            set { DataContext = value; }
        }

        private void SV_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //Used when slider gets reset - need to capture position and compact data for mark up rectangle
            if (Zoom.Value == 0)
            {
                SetZoom();
            }

            // The overview rectangle covers the visible part of the image in unzoomed canvas
            // units, e.g. a viewport 800 wide at zoom 2.0 gives a rectangle 400 wide.
            HRect.Width = SV.ViewportWidth / Zoom.Value;
            HRect.Height = SV.ViewportHeight / Zoom.Value;

            //below are used when zoom is changed - we need to capture the precentage of the position before change
            //and recalculate it based on Viewport and Extent to get new position
            double hP = 0;
            double vP = 0;
            double vO = 0;
            double hO = 0;

            if (preZoomHeight > 0)
            {
                // Keeps the same relative position across a zoom, e.g. offset 300 of extent 1000
                // (30%) becomes 600 of a new extent 2000.
                vP = SV.ContentVerticalOffset / preZoomHeight;
                vO = SV.ExtentHeight * vP;

                SV.ScrollToVerticalOffset(vO);
                preZoomHeight = 0;
            }
            if (preZoomWidth > 0)
            {
                hP = SV.ContentHorizontalOffset / preZoomWidth;
                hO = SV.ExtentWidth * hP;
                SV.ScrollToHorizontalOffset(hO);
                preZoomWidth = 0;
            }

            // The scroll offset divided by zoom gives the rectangle's position on the unzoomed
            // canvas.
            double CL = SV.ContentHorizontalOffset / Zoom.Value;
            double CT = SV.ContentVerticalOffset / Zoom.Value;
            HRect.SetValue(Canvas.LeftProperty, CL);
            HRect.SetValue(Canvas.TopProperty, CT);

            ShowDesignData(CL, CT, hO, vO);
        }

        #region Events
        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            //when user click and drag mouse over the image, we need to move ScrollViewer to correspondent position
            //so next X, Y * Zoom is in the middle of ScrollViewer
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point p = e.GetPosition(Canv);
                // Centres the clicked canvas point in the viewport: the canvas point is scaled by
                // zoom, then half the rectangle size is taken off.
                SV.ScrollToHorizontalOffset((p.X * Zoom.Value) - (HRect.Width / 2));
                SV.ScrollToVerticalOffset((p.Y * Zoom.Value) - (HRect.Height / 2));
            }
        }

        /// <summary>
        /// Marking the event handled keeps the ScrollViewer from scrolling on the wheel, so the
        /// wheel only zooms.
        /// </summary>
        private void SV_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // zoom out/in when user uses mouse wheel
            e.Handled = true;
            if (e.Delta > 0)
            {
                ZoomGetCurrentPosition();
                // Rounding first keeps wheel steps on a 0.1 grid, e.g. 1.23 becomes 1.2 and then
                // 1.3; the Slider still clamps the result to Minimum and Maximum.
                Zoom.Value = Math.Round(Zoom.Value, 1, MidpointRounding.AwayFromZero);
                Zoom.Value = Zoom.Value + 0.1;
            }
            else if (e.Delta < 0)
            {
                ZoomGetCurrentPosition();
                Zoom.Value = Math.Round(Zoom.Value, 1, MidpointRounding.AwayFromZero);
                Zoom.Value = Zoom.Value - 0.1;
            }
        }

        private void SV_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            //when user click and drag mouse in Scroll Viewer, we need to move it
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point cp = e.GetPosition(SV);
                double deltaX = cp.X - lastDragPoint.X;
                double deltaY = cp.Y - lastDragPoint.Y;
                lastDragPoint = cp;
                // Moving the content with the mouse means scrolling against it, so the delta is
                // subtracted.
                SV.ScrollToHorizontalOffset(SV.HorizontalOffset - deltaX);
                SV.ScrollToVerticalOffset(SV.VerticalOffset - deltaY);
            }
        }

        private void ZoomGetCurrentPosition()
        {
            //capture positions that will be used in ScrollChanged event when zoom is changed
            preZoomHeight = SV.ExtentHeight;
            preZoomWidth = SV.ExtentWidth;
        }

        private void SV_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //when zoom is changed, we must make sure that mouse is pressed
            //since we are moving scroll viewer and this will cause Mouse Move Event as well to kick in
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Resets the drag anchor so the first move of a new drag does not jump by the
                // distance from the previous drag.
                lastDragPoint = e.GetPosition(SV);
            }
        }


        private void Zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //zoom is changed, we need to record current position as it will be changed in ScrollChanged event
            ZoomGetCurrentPosition();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            SetZoom();
        }
        #endregion Events

        #region Methods

        private void SetZoom()
        {
            //with below we are trying to make sure that initial zoom for all images are more or less the same
            double mMax = 1.5;
            double mMin = 0.5;
            double mInitial = 1.0;

            // ActualWidth is 0 before layout; the defaults above are kept then, as the 750 and
            // 1500 divisions would give infinite limits.
            if (Img.ActualWidth > 1000)
            {
                mMax = 1.5;
                mMin = 0.5;
                mInitial = 1.0;
            }
            else if (Img.ActualWidth > 200)
            {
                mMin = 750 / Img.ActualWidth;
                mMax = 1700 / Img.ActualWidth;
                mInitial = (mMax - mMin) / 2 + mMin;
            }
            else if (Img.ActualWidth > 0)
            {
                mMin = 750 / Img.ActualWidth;
                mMax = 1500 / Img.ActualWidth;
                mInitial = (mMax - mMin) / 2 + mMin;
            }

            Zoom.Minimum = mMin;
            Zoom.Maximum = mMax;
            // Setting Value raises Zoom_ValueChanged, which records the extent before the scale
            // changes.
            Zoom.Value = mInitial;

        }
        private void ShowDesignData(double CL, double CT, double SVHO, double SVVO)
        {
            string myStr = "Image and Canvas: ";
            myStr += "  Height: " + Img.ActualHeight.ToString();
            myStr += "  Width: " + Img.ActualWidth.ToString();
            myStr += "  Z Min: " + Zoom.Minimum.ToString();
            myStr += "  Z Max: " + Zoom.Maximum.ToString();
            myStr += "  Zoom: " + Zoom.Value.ToString();
            InfoLabel1.Content = myStr;

            string mySV = "SV: ";
            mySV += "  Ext H: " + Math.Round(SV.ExtentHeight).ToString();
            mySV += "  Ext W: " + Math.Round(SV.ExtentWidth).ToString();
            mySV += "  Scr H: " + Math.Round(SV.ScrollableHeight).ToString();
            mySV += "  Scr W: " + Math.Round(SV.ScrollableWidth).ToString();
            mySV += "  VP H: " + Math.Round(SV.ViewportHeight).ToString();
            mySV += "  VP W: " + Math.Round(SV.ViewportWidth).ToString();
            InfoLabel2.Content = mySV;

            string myR = "HRect: ";
            myR += " Act H: " + Math.Round(HRect.ActualHeight).ToString();
            myR += " Act W: " + Math.Round(HRect.ActualWidth).ToString();
            myR += " Calc H: " + Math.Round(HRect.Height).ToString();
            myR += " Calc W: " + Math.Round(HRect.Width).ToString();
            InfoLabel3.Content = myR;

            string myPos = "Position: ";
            myPos += "  Canvas Left: " + Math.Round(CL, 1).ToString();
            myPos += "  Top: " + Math.Round(CT, 1).ToString();
            myPos += "  SV Offset Hor: " + SVHO.ToString();
            myPos += "  Vert: " + SVVO.ToString();
            InfoLabel4.Content = myPos;

        }
        #endregion Methods

    }
}
