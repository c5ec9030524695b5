/*
 * WPF control exported to MEF as "ReturnPackView"; MEF supplies its view model, which becomes the
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("ReturnPackView")]
    public partial class ReturnPackView : UserControl
    {
        public ReturnPackView()
        {
            InitializeComponent();

        }
        /// <summary>
        /// This is a setter-only import, so the code-behind cannot read the view model back.
        /// </summary>
        [Import]
        public IReturnPackViewModel ViewModel
        { set { DataContext = value; } }
    }
}
