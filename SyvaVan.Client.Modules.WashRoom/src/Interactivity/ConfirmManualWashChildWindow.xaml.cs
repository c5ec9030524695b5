/*
 * Code-behind for a ChildWindow that registers a DataTemplate dependency property for its
 * confirmation content.
 */
namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    using System.Windows;
    using Microsoft.Windows.Controls;

    public partial class ConfirmManualWashChildWindow : ChildWindow
    {
        public ConfirmManualWashChildWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with null metadata, so the property has no default value and no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(ConfirmManualWashChildWindow), null);
    }
}
