using System.Windows.Input;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// Scans a cabinet barcode in the storage cabinet area.
    /// </summary>
    public interface IStorageCabinetAreaScanViewModel
    {
        ICommand DoScan { get; }
    }
}
