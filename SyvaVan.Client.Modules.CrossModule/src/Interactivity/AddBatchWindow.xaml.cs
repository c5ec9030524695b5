/*
 * Code-behind for a ChildWindow whose constructor loads its XAML through InitializeComponent and
 * which registers a ConfirmationTemplate dependency property holding a DataTemplate, with a
 * default of null.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public partial class AddBatchWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof (DataTemplate), typeof (AddBatchWindow),
                new PropertyMetadata(null));

        public AddBatchWindow()
        {
            InitializeComponent();
        }
    }
}
