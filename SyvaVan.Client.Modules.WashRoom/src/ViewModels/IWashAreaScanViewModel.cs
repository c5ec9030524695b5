using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Scans a washer, cart or trolley barcode in the wash area.
    /// </summary>
    public interface IWashAreaScanViewModel
    {
        ICommand DoScan { get; }
    }
}
