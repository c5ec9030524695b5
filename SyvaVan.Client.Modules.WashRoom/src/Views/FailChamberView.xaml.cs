/*
 * WPF control exported to MEF as "FailChamberView", with its bindings resolved against the
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("FailChamberView")]
    public partial class FailChamberView : UserControl
    {
        public FailChamberView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// There is no getter, so the value can only be reached through DataContext.
        /// </summary>
        [Import]
        public IFailChamberViewModel ViewModel
        { set { DataContext = value; } }
    }
}
