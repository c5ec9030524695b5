/*
 * Code-behind for a WPF user control exported to MEF under a string contract name with a
 * non-shared policy, so each import builds a fresh view bound to its imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for ConfirmDeliveryNoteForwardView.xaml
    /// </summary>
    [Export("ConfirmDeliveryNoteForwardView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ConfirmDeliveryNoteForwardView:UserControl
    {
        public ConfirmDeliveryNoteForwardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, and the setter hands the view model to the XAML
        /// bindings through DataContext.
        /// </summary>
        [Import]
        public IConfirmDeliveryNoteForwardViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
