namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the BookedPackPrioritySummaryView binds to.
    /// </summary>
    public interface IBookedPackPrioritySummaryViewModel
    {
    }
}
