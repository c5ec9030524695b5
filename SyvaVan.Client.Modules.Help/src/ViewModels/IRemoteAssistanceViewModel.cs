using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Help.ViewModels
{
    /// <summary>
    /// The Remote Assistance popup: whom to call for a remote session.
    /// </summary>
    public interface IRemoteAssistanceViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        string SupportContactName { get; }
        string SupportContactPhone { get; }
    }
}
