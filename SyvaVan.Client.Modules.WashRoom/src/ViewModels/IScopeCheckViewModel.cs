using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Records the check of a scope.
    /// </summary>
    public interface IScopeCheckViewModel
    {
        ICommand SuppressScanAutoEnter { get; }
    }
}
