/*
 * Declares a single operation that resets an inactivity timer.
 */
namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferTrolleyLoadViewModel
    {
        void ResetInactivityTimer();
    }
}
