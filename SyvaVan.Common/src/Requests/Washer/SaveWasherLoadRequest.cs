/*
 * Saves a WasherLoadDTO and adds a flag marking the washer as ultrasonic, which is false by
 * default.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveWasherLoadRequest : SaveEntityRequest<WasherLoadDTO>
    {
        public bool IsUltraSonicWasher { get; set; }
    }
}
