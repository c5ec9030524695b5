using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Finds the scope to check.
    /// </summary>
    public interface IScopeCheckSearchViewModel
    {
        ICommand SelectPackCommand { get; }
        ICommand LocateRecordCommand { get; }
        ICommand DoubleClickCommand { get; }
    }
}
