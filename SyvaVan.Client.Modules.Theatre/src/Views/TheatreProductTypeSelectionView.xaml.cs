/*
 * Code-behind for a control exported to MEF as "TheatreProductTypeSelectionView". The imported
 * view model becomes its DataContext, and key presses on the control are passed to that view
 * model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;

using SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Client.Modules.Theatre.Views
{
    [Export("TheatreProductTypeSelectionView")]
    public partial class TheatreProductTypeSelectionView : UserControl
    {
        public TheatreProductTypeSelectionView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreProductTypeSelectionViewModel ViewModel
        {
            // The getter casts DataContext back, so it throws if DataContext holds some other
            // type.
            get => (ITheatreProductTypeSelectionViewModel)DataContext;
            set => DataContext = value;
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // This depends on the import having already set DataContext; the raw key event is
            // passed through unchanged.
            ViewModel.SetKeyboard(e);
        }
    }
}
