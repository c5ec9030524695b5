using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Finds the pack to set-check in the wash area.
    /// </summary>
    public interface ISetCheckingSearchResultViewModel
    {
        ICommand LocateItemCommand { get; }
        ICommand LocateRecordCommand { get; }
        ICommand GridSelectCommand { get; }
    }
}
