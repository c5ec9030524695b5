/*
 * This is the code-behind of a ChildWindow used for report titles. It registers a
 * ConfirmationTemplate dependency property of type DataTemplate, defaulting to null, so the XAML
 * can bind or set it. The constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.Reporting.Interactivity
{
  /// <summary>
  /// Interaction logic for ReportTitleChildWindow.xaml
  /// </summary>
  public partial class ReportTitleChildWindow : ChildWindow
  {
       #region ConfirmationTemplateProperty

    /// <summary>
    /// ConfirmationTemplate
    /// </summary>
      public static readonly DependencyProperty ConfirmationTemplateProperty =
          DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(ReportTitleChildWindow), new PropertyMetadata(null));


        #endregion

      /// <summary>
      /// Constructor
      /// </summary>
      public ReportTitleChildWindow()
        {
            // This loads the XAML and must run before any named element of the window is used.
            InitializeComponent();
        }
   }
}
