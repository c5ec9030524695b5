/*
 * Code-behind for the transfer point selection dialog; the constructor loads the window's XAML.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    public partial class SelectTransferPointChildWindow : ChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so the template defaults to null.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(SelectTransferPointChildWindow), null);

        public SelectTransferPointChildWindow()
        {
            InitializeComponent();
        }
    }
}
