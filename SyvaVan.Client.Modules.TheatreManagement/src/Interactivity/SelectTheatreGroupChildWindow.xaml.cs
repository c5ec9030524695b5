/*
 * Code-behind for the group-picking child window, whose layout InitializeComponent loads from its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SyvaVan.Client.Modules.TheatreManagement.Interactivity
{
    public partial class SelectTheatreGroupChildWindow
    {
        /// <summary>
        /// Holds a DataTemplate set from XAML, with no default value or change callback.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
                                        typeof(SelectTheatreGroupChildWindow), null);


        public SelectTheatreGroupChildWindow()
        {
            InitializeComponent();
        }
    }
}
