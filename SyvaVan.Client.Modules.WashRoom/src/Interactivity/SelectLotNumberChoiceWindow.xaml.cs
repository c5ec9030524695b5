/*
 * Code-behind for the lot-number choice popup, loading its XAML in the constructor and exposing a
 * ConfirmationTemplate DataTemplate property, null unless set.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public partial class SelectLotNumberChoiceWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
           DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
           typeof(SelectLotNumberChoiceWindow), new PropertyMetadata(null));

        public SelectLotNumberChoiceWindow()
        {
            InitializeComponent();
        }
    }
}
