/*
 * View exported under the contract name "HelpAboutView"; its imported view model becomes its data
 * context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Help.ViewModels;

namespace SyvaVan.Client.Modules.Help.Views
{
    [Export("HelpAboutView")]
    public partial class HelpAboutView : UserControl
    {
        public HelpAboutView()
        {
            InitializeComponent();
        }

        [Import]
        public IHelpAboutViewModel ViewModel
        {
            // MEF sets this after construction, so bindings resolve only once it arrives.
            set { this.DataContext = value; }
        }
    }
}
