using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Help.ViewModels
{
    /// <summary>
    /// The About popup: the client version and whom to ask for support.
    /// </summary>
    public interface IHelpAboutViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        string ClientVersion { get; }
        string SupportContactName { get; }
        string SupportContactPhone { get; }
        string SupportContactEmail { get; }
    }
}
