/*
 * Code-behind for a control exported to MEF as "TheatreView". The NonShared creation policy gives
 * each import its own instance, and each instance is bound to its injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatreView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TheatreView : UserControl
    {
        public TheatreView()
        {
            InitializeComponent();
        }
        
        [Import]
        public ITheatreViewModel ViewModel
        {
            // The property is write-only and only sets DataContext.
            set { DataContext = value; }
        }
    }
}
