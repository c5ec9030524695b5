/*
 * Contract for starting a background process for a quantity, checking that quantity against the
 * process's trigger, and building a confirmation message from the quantity alone.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Infrastructure.Services {
    public interface IBackgroundProcessService {
        void StartBackgroundProcess(BackgroundProcessEnum process, int quantityToUpdate);

        bool IsBackgroundProcessOverTrigger(BackgroundProcessEnum process, int quantityToUpdate);

        string GetConfimationMessage(int quantityToUpdate);
    }
}
