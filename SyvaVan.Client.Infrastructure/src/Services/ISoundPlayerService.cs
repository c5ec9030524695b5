/*
 * Declares sound playback by file name, returning a bool result.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    public interface ISoundPlayerService
    {
        bool PlaySound(string fileName);
    }
}
