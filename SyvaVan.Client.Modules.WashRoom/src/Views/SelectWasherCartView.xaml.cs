/*
 * WPF control exported to MEF as "SelectWasherCartView"; its XAML bindings read from the imported
 * view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("SelectWasherCartView")]
    public partial class SelectWasherCartView : UserControl
    {
        public SelectWasherCartView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Assigning DataContext here is the control's only link to the view model.
        /// </summary>
        [Import]
        public ISelectWasherCartViewModel ViewModel
        { set { DataContext = value; } }
    }
}
