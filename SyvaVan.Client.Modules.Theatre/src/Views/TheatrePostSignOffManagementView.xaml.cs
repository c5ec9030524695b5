/*
 * Code-behind for a control exported to MEF as "TheatrePostSignOffManagementView". The container
 * injects the imported view model, which becomes the DataContext its markup binds against.
 */
using SyvaVan.Client.Modules.Theatre.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatrePostSignOffManagementView")]
    public partial class TheatrePostSignOffManagementView : UserControl
    {
        public TheatrePostSignOffManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePostSignOffManagementViewModel ViewModel
        {
            // There is no getter, so the view model is read back through DataContext.
            set { DataContext = value; }
        }
    }
}
