/*
 * Bindable commands for the despatch main screen's selections and pack flows; through
 * INavigationAware, the view model also takes part in Prism region navigation.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchMainViewModel : INavigationAware
    {
        ICommand DefaultTransferPointCommand { get; }
        ICommand SelectCostCentreCommand { get; }
        ICommand SelectTransferPointCommand { get; }
        ICommand ReceivePackInDespatchCommand { get; }
        ICommand CreditPackCommand { get; }
        ICommand TransferLocationCommand { get; }
        ICommand SelectTrolleyCommand { get; }
    }
}
