/*
 * Bindable commands of the pack issue screen, covering pack edits, trolley additions, and
 * completing or cancelling the issue.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchIssueViewModel
    {
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }
        ICommand AddFromTrolleyCommand { get; }

        ICommand CancelDespatchCommand { get; }

        ICommand IssuePackCommand { get; }
    }
}
