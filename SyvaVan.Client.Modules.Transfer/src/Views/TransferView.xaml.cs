/*
 * Code-behind for a WPF user control exported to MEF by contract name with a non-shared creation
 * policy, so each import gets its own view instance, whose DataContext is the imported view model
 * for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using System.Windows.Controls.Primitives;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using Microsoft.Practices.ServiceLocation;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.Events;
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// TransferView.xaml
    /// </summary>
    [Export("TransferView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TransferView : UserControl
    {
        public TransferView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferViewModel ViewModel
        {
            // MEF calls this setter during composition; the property has no getter, so code reads
            // the view model only through DataContext.
            set { DataContext = value; }
        }
    }
}
