/*
 * Code-behind for a WPF user control exported under a string contract name. MEF composes it and
 * injects its view model, which becomes the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{
    /// <summary>
    /// Interaction logic for AvailabilityCheckEditView.xaml
    /// </summary>
    [Export("AvailabilityCheckEditView")]
    public partial class AvailabilityCheckEditView : UserControl
    {
        public AvailabilityCheckEditView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IAvailabilityCheckEditViewModel ViewModel
        {
            // Reads back whatever DataContext holds, so it yields null before injection and throws
            // if DataContext holds an object of another type.
            get { return (IAvailabilityCheckEditViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion

    }
}
