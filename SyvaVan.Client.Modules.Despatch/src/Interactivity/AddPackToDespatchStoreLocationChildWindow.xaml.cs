/*
 * Code-behind for the add-pack-to-store-location dialog; the constructor loads the window's XAML.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    public partial class AddPackToDespatchStoreLocationChildWindow : ChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so the template defaults to null until one is set.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(AddPackToDespatchStoreLocationChildWindow), null);

        public AddPackToDespatchStoreLocationChildWindow()
        {
            InitializeComponent();
        }
    }
}
