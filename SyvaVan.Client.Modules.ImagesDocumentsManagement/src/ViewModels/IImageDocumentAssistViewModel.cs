/*
 * Declares six read-only commands for a view to bind to; implementing view models supply what each
 * command does.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
	public interface IImageDocumentAssistViewModel
	{
        ICommand OpenCommand { get; }
        ICommand FullScreenCommand { get; }
        ICommand ZoomImageCommand { get; }
        ICommand CheckListCommand { get; }
        ICommand PrintImageCommand { get; }
        ICommand PrintDocumentCommand { get; }
    }
}
