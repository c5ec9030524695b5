/*
 * Custom request naming a BackgroundProcessEnum kind and an integer Quantity, both needed together
 * for the average-time lookup.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetBackgroundProcessAverageTimeRequest: CustomRequest
    {
        public BackgroundProcessEnum Type { get; set; }

        public int Quantity { get; set; }
    }
}
