using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The board of washers at the top of the wash area.
    /// </summary>
    public interface IWashersViewModel
    {
    }
}
