using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// One choice of a results grid's sort order: the text shown and the order it stands for.
    /// </summary>
    public sealed class GridDisplayOrderOption
    {
        public string Description { get; set; }

        public DisplayOrderEnum DisplayOrder { get; set; }
    }
}
