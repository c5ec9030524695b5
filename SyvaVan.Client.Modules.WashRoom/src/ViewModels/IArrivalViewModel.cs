using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Receives dirty packs at wash-area arrival: scan, or add by invoice or trolley.
    /// </summary>
    public interface IArrivalViewModel
    {
        ICommand DoScan { get; }
        ICommand LocatePack { get; }
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
        ICommand CancelArrivalCommand { get; }
        ICommand ConfirmArrivalCommand { get; }
        ICommand AddFromInvoiceCommand { get; }
        ICommand AddFromTrolleyCommand { get; }
    }
}
