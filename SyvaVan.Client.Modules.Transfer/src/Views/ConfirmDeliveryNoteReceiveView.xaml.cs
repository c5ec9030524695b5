/*
 * Code-behind for a WPF user control exported to MEF by contract name with a non-shared policy, so
 * each import yields a new view whose DataContext is the imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using System.Windows;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for ConfirmDeliveryNoteReceiveView.xaml
    /// </summary>
    [Export("ConfirmDeliveryNoteReceiveView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ConfirmDeliveryNoteReceiveView:UserControl
    {
        public ConfirmDeliveryNoteReceiveView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This property is write-only: MEF assigns the view model once composed, and reading it
        /// back is only possible through DataContext.
        /// </summary>
        [Import]
        public IConfirmDeliveryNoteReceiveViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
