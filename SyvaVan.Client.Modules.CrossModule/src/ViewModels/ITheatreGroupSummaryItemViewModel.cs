namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the TheatreGroupSummaryItemView binds to.
    /// </summary>
    public interface ITheatreGroupSummaryItemViewModel
    {
    }
}
