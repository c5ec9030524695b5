namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PackCommentEditView binds to.
    /// </summary>
    public interface IPackCommentEditViewModel
    {
    }
}
