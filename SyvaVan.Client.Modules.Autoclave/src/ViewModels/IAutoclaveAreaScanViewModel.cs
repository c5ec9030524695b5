using System.Windows.Input;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// Scans an autoclave or autoclave trolley barcode in the autoclave area.
    /// </summary>
    public interface IAutoclaveAreaScanViewModel
    {
        ICommand DoScan { get; }
    }
}
