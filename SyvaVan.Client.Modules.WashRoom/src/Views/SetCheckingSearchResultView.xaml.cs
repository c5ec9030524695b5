/*
 * WPF control exported to MEF as "SetCheckingSearchResultView", with the imported view model as
 * its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("SetCheckingSearchResultView")]
    public partial class SetCheckingSearchResultView : UserControl
    {
        public SetCheckingSearchResultView()
        {
            this.InitializeComponent();

        }

        /// <summary>
        /// MEF fills this during composition, and the code-behind cannot read it back.
        /// </summary>
        [Import]
        public ISetCheckingSearchResultViewModel ViewModel
        { set { DataContext = value; } }
    }
}
