/*
 * Declares a service contract that loads or unloads a washer, told whether any ultrasonic washers
 * exist.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.Services
{
    public interface IWasherLoadUnloadService
    {
        void LoadUnloadWasher(WasherHeaderDTO washer, bool anyUltrasonicWashers);
    }
}
