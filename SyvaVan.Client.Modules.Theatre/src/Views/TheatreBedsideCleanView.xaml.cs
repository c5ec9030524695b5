/*
 * Code-behind for a control exported to MEF as "TheatreBedsideCleanView". The imported view model
 * is set as DataContext so the XAML bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatreBedsideCleanView")]
    public partial class TheatreBedsideCleanView : UserControl
    {
        public TheatreBedsideCleanView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreBedsideCleanViewModel ViewModel
        {
            // The property is set-only and only forwards the value to DataContext.
            set { DataContext = value; }
        }
    }
}
