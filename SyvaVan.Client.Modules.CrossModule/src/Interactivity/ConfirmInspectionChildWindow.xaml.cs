/*
 * Code-behind for the inspection confirmation ChildWindow. Its constructor loads the XAML through
 * InitializeComponent, and it registers a ConfirmationTemplate dependency property holding a
 * DataTemplate, with a default of null.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public partial class ConfirmInspectionChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof (DataTemplate), typeof (ConfirmInspectionChildWindow),
                new PropertyMetadata(null));

        public ConfirmInspectionChildWindow()
        {
            InitializeComponent();
        }
    }
}
