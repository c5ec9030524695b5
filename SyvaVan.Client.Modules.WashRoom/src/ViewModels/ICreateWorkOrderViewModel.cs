using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Creates a work order for a scanned pack.
    /// </summary>
    public interface ICreateWorkOrderViewModel
    {
        ICommand PackLookUp { get; }
        ICommand ValidateAndSaveCommand { get; }
    }
}
