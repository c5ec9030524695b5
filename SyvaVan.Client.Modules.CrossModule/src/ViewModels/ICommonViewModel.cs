/*
 * Declares the commands and members a shared cross-module view model exposes to its views,
 * covering locate, lock, non-conformance, printing, decontamination, consumables and help actions.
 * Besides the commands, it carries a method taking a locate string, a method that raises a locate
 * dialog request with a QuickFindDialog, and a settable ImageDocAssistFunction flag.
 */
using System;
using System.Windows.Input;


namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface required for the commands, on the ViewModel.
    /// </summary>
    public interface ICommonViewModel
    {
        /// <summary>
        /// Every command is get-only, so a view can bind to it but cannot replace it.
        /// </summary>
        ICommand MissingCommand { get; }
        ICommand LocateCommand { get; }
        ICommand LockSetsCommand { get; }
        ICommand UnLockSetsCommand { get; }
        ICommand ViewLockSetsCommand { get; }
        ICommand NonConformanceCommand { get; }
        ICommand NonConformanceMultiCommand { get; }
        ICommand AdhocNonConformanceCommand { get; }
        ICommand PrintTagLabelCommand { get; }
        ICommand ViewNonConformanceCommand { get; }
        ICommand SendMessageCommand { get; }
        ICommand ClearMessageCommand { get; }
        ICommand PrintAdHocChecklistCommand { get; }
        ICommand PrintAdHocLabelCommand { get; }
        ICommand ImageAndDocAssistCommand { get; }
        ICommand EditPackCommentCommand { get; }
        ICommand ProductionSummaryCommand { get; }
        ICommand TheatreGroupSummaryCommand { get; }
        ICommand AdHocSetCheckingCommand { get; }
        ICommand StatisticsCommand { get; }
        ICommand FindConsumablesCommand { get; }
        ICommand ManageConsumablesCommand { get; }
        ICommand IssueConsumablesCommand { get; }
        ICommand DecontaminationFromPackCommand { get; }
        ICommand DecontaminationMultiPackCommand { get; }
        ICommand DecontaminationAdhocCommand { get; }
        ICommand ShowHelpCommand { get; }
        ICommand ListDefinitionCommand { get; }

        void FromLocateDialogScreen(string locateString);
        void RaiseLocateDialogRequest(QuickFindDialog quickFindDialog);
        /// <summary>
        /// The only settable member here, and a Boolean rather than a command.
        /// </summary>
        Boolean ImageDocAssistFunction { get; set; }
        ICommand SLASettingCommand { get; }
    }
}
