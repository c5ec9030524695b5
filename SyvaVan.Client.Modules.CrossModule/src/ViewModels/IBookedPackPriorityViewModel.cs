namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the BookedPackPriorityView binds to.
    /// </summary>
    public interface IBookedPackPriorityViewModel
    {
    }
}
