/*
 * Declares a service contract that loads or unloads one washer cart, given its header data.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.Services
{
    public interface IWasherCartLoadUnloadService
    {
        void LoadUnloadWasherCart(WasherCartHeaderDTO washerCart);
    }
}
