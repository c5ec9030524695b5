/*
 * Declares one void alert request, driven only by its PackAlertRequirement argument.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    public interface IPackAlertService
    {
        void GetPackAlerts(PackAlertRequirement packAlertRequirement);
    }
}
