/*
 * Lets the user pick one reprint mode for a pack's checklist, main label and secondary label, then
 * loads the pack's label data and sends it to the print service. Navigation supplies the pack id
 * and two flags, and InitViewData then preselects a default mode. Each focus property records a
 * mode when it is set to true, and the Print commands set a mode and call RePrint straight away.
 * RePrint loads the label data asynchronously; on success its callback runs SendToPrint, which
 * resets the label counts, sets those of the chosen mode to one, records a reprint history entry
 * and calls the print service.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Exported for MEF under its interface; with KeepAlive false, Prism removes the view from its
    /// region once it is deactivated, so each navigation here gets fresh state.
    /// </summary>
    [Export(typeof(IIAPReprintClassicViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPReprintClassicViewModel :
        ViewModelWithModel<MainLabelDataSourceDTO>,
        IIAPReprintClassicViewModel
    {
        /// <summary>
        /// Reprint modes; SendToPrint maps each one to which of the checklist, main and secondary
        /// counts become one.
        /// </summary>
        private enum ReprintTypeEnum
        {
            PrintChecklistOnly,
            PrintMainLabelOnly,
            PrintSecondaryLabelOnly,
            PrintChecklistAndMainLabel,
            PrintMainAndSecondaryLabel,
        }
        #region Private fields

        private readonly DelegateCommand _rePrintCommand;
        private readonly DelegateCommand _checklistOnlyCommand;
        private readonly DelegateCommand _checklistAndMainCommand;
        private readonly DelegateCommand _mainOnlyCommand;
        private readonly DelegateCommand _secondaryOnlyCommand;
        private readonly DelegateCommand _mainAndSecondaryCommand;
        private readonly DelegateCommand _printChecklistOnlyCommand;
        private readonly DelegateCommand _printChecklistAndMainCommand;
        private readonly DelegateCommand _printMainOnlyCommand;
        private readonly DelegateCommand _printSecondaryOnlyCommand;
        private readonly DelegateCommand _printMainAndSecondaryCommand;
        /// <summary>
        /// Null until a mode is chosen; CanRePrint refuses to print while it is null, and after the
        /// first choice it is only ever replaced, never cleared.
        /// </summary>
        private ReprintTypeEnum? reprintType;
        /// <summary>
        /// Taken from the navigation context and used as the entity id when the label data is
        /// requested.
        /// </summary>
        private Guid PackId;
        public bool _isCLFocused;
        public bool _isCLMainFocused;
        public bool _isMainFocused;
        public bool _isSecFocused;
        public bool _isMainSecFocused;
        /// <summary>
        /// Set from the "IsLimitedUsePack" navigation value; when true, every Print command except
        /// main-label-only does nothing, and the default mode is main label only.
        /// </summary>
        bool _isLimitedUseItem;
        /// <summary>
        /// Set from the "GroupItems" navigation value and passed unchanged to the print service.
        /// </summary>
        bool _groupStockItems;
        #endregion Private fields

        #region Imports

        [Import]
        public IIAPPrintService IAPPrintService
        {
            get;
            set;
        }

        #endregion Imports

        #region Ctor

        [ImportingConstructor]
        public IAPReprintClassicViewModel()
        {
            // Built without a can-execute delegate, so Prism reports every command as always
            // executable; any restriction is checked inside the handlers.
            _rePrintCommand = new DelegateCommand(RePrint);
            _checklistOnlyCommand = new DelegateCommand(ChecklistOnly);
            _checklistAndMainCommand = new DelegateCommand(ChecklistAndMain);
            _mainOnlyCommand = new DelegateCommand(MainOnly);
            _secondaryOnlyCommand = new DelegateCommand(SecondaryOnly);
            _mainAndSecondaryCommand = new DelegateCommand(MainAndSecondary);
            _printChecklistOnlyCommand = new DelegateCommand(PrintChecklistOnly);
            _printChecklistAndMainCommand = new DelegateCommand(PrintChecklistAndMain);
            _printMainOnlyCommand = new DelegateCommand(PrintMainOnly);
            _printSecondaryOnlyCommand = new DelegateCommand(PrintSecondaryOnly);
            _printMainAndSecondaryCommand = new DelegateCommand(PrintMainAndSecondary);
        }
        #endregion Ctor

        #region Properties

        /// <summary>
        /// Gets ReprintCommand.
        /// </summary>
        public ICommand ReprintCommand
        {
            get { return _rePrintCommand; }
        }

        /// <summary>
        /// Gets ChecklistOnlyCommand.
        /// </summary>
        public ICommand ChecklistOnlyCommand
        {
            get { return _checklistOnlyCommand; }
        }

        /// <summary>
        /// Gets ChecklistAndMainCommand.
        /// </summary>
        public ICommand ChecklistAndMainCommand
        {
            get { return _checklistAndMainCommand; }
        }

        /// <summary>
        /// Gets MainOnlyCommand.
        /// </summary>
        public ICommand MainOnlyCommand
        {
            get { return _mainOnlyCommand; }
        }

        /// <summary>
        /// Gets SecondaryOnlyCommand.
        /// </summary>
        public ICommand SecondaryOnlyCommand
        {
            get { return _secondaryOnlyCommand; }
        }

        /// <summary>
        /// Gets MainAndSecondaryCommand.
        /// </summary>
        public ICommand MainAndSecondaryCommand
        {
            get { return _mainAndSecondaryCommand; }
        }

        /// <summary>
        /// Gets PrintChecklistOnlyCommand.
        /// </summary>
        public ICommand PrintChecklistOnlyCommand
        {
            get { return _printChecklistOnlyCommand; }
        }

        /// <summary>
        /// Gets PrintChecklistAndMainCommand.
        /// </summary>
        public ICommand PrintChecklistAndMainCommand
        {
            get { return _printChecklistAndMainCommand; }
        }

        /// <summary>
        /// Gets PrintMainOnlyCommand.
        /// </summary>
        public ICommand PrintMainOnlyCommand
        {
            get { return _printMainOnlyCommand; }
        }

        /// <summary>
        /// Gets PrintSecondaryOnlyCommand.
        /// </summary>
        public ICommand PrintSecondaryOnlyCommand
        {
            get { return _printSecondaryOnlyCommand; }
        }

        /// <summary>
        /// Gets PrintMainAndSecondaryCommand.
        /// </summary>
        public ICommand PrintMainAndSecondaryCommand
        {
            get { return _printMainAndSecondaryCommand; }
        }

        /// <summary>
        /// Gets the title of the view.
        /// </summary>
        public string Title
        {
            get { return "Additional"; }
        }

        /// <summary>
        /// Setting true records the checklist-only mode even if the flag was already true, so it
        /// still takes effect when focus returns. Setting false leaves the mode as it was and does
        /// not reset the other focus flags. The change event fires only when the stored value
        /// actually changes. The four focus properties below follow the same pattern.
        /// </summary>
        public bool IsCLFocused
        {
            get
            {
                return _isCLFocused;
            }
            set
            {
                if (value)
                {
                    reprintType = ReprintTypeEnum.PrintChecklistOnly;
                }
                if (_isCLFocused != value)
                {
                    _isCLFocused = value;
                    RaisePropertyChanged(() => IsCLFocused);
                }
            }
        }

        public bool IsCLMainFocused
        {
            get
            {
                return _isCLMainFocused;
            }
            set
            {
                if (value)
                {
                    reprintType = ReprintTypeEnum.PrintChecklistAndMainLabel;
                }
                if (_isCLMainFocused != value)
                {
                    _isCLMainFocused = value;
                    RaisePropertyChanged(() => IsCLMainFocused);
                }
            }
        }

        public bool IsMainFocused
        {
            get
            {
                return _isMainFocused;
            }
            set
            {
                if (value)
                {
                    reprintType = ReprintTypeEnum.PrintMainLabelOnly;
                }
                if (_isMainFocused != value)
                {
                    _isMainFocused = value;
                    RaisePropertyChanged(() => IsMainFocused);
                }
            }
        }

        public bool IsSecFocused
        {
            get
            {
                return _isSecFocused;
            }
            set
            {
                if (value)
                {
                    reprintType = ReprintTypeEnum.PrintSecondaryLabelOnly;
                }
                if (_isSecFocused != value)
                {
                    _isSecFocused = value;
                    RaisePropertyChanged(() => IsSecFocused);
                }
            }
        }

        public bool IsMainSecFocused
        {
            get
            {
                return _isMainSecFocused;
            }
            set
            {
                if (value)
                {
                    reprintType = ReprintTypeEnum.PrintMainAndSecondaryLabel;
                }
                if (_isMainSecFocused != value)
                {
                    _isMainSecFocused = value;
                    RaisePropertyChanged(() => IsMainSecFocused);
                }
            }
        }

        public bool IsLimitedUseItem
        {
            get
            {
                return _isLimitedUseItem;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Only selects the mode and prints nothing; the matching Print command does both.
        /// </summary>
        private void ChecklistOnly()
        {
            IsCLFocused = true;
        }

        /// <summary>
        /// Selects the mode, then prints at once, but only for packs that are not limited-use; for
        /// a limited-use pack nothing happens at all.
        /// </summary>
        private void PrintChecklistOnly()
        {
            if (!IsLimitedUseItem)
            {
                ChecklistOnly();
                RePrint();
            }
        }

        private void ChecklistAndMain()
        {
            IsCLMainFocused = true;
        }

        private void PrintChecklistAndMain()
        {
            if (!IsLimitedUseItem)
            {
                ChecklistAndMain();
                RePrint();
            }
        }

        private void MainOnly()
        {
            IsMainFocused = true;
        }

        /// <summary>
        /// Unlike the other Print commands this one has no limited-use check, so it runs for every
        /// pack and matches the mode InitViewData chooses for limited-use packs.
        /// </summary>
        private void PrintMainOnly()
        {
            MainOnly();
            RePrint();
        }

        private void SecondaryOnly()
        {
            IsSecFocused = true;
        }

        private void PrintSecondaryOnly()
        {
            if (!IsLimitedUseItem)
            {
                SecondaryOnly();
                RePrint();
            }
        }

        private void MainAndSecondary()
        {
            IsMainSecFocused = true;
        }

        private void PrintMainAndSecondary()
        {
            if (!IsLimitedUseItem)
            {
                MainAndSecondary();
                RePrint();
            }
        }

        /// <summary>
        /// Only checks that some mode has been chosen; it is not tied to the commands' can-execute
        /// state.
        /// </summary>
        private bool CanRePrint()
        {
            return this.reprintType.HasValue;
        }

        /// <summary>
        /// The request is asynchronous, so printing happens only inside the callback. A failed
        /// response is ignored: Model is not replaced and nothing is printed or recorded.
        /// </summary>
        private void RePrint()
        {
            if (this.CanRePrint())
            {
                this.DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(
                    new GetMainLabelDataRequest { EntityId = PackId },
                    response =>
                    {
                        if (response.IsSuccess)
                        {
                            // Replaces the whole model with fresh server data before SendToPrint
                            // changes it, so earlier edits to the model do not carry over.
                            this.Model = response.Entity;
                            SendToPrint();
                        }
                    });
            }
        }

        private void SendToPrint()
        {
            // All label counts and the heavy flag are first set to zero or false, so only the
            // chosen mode's counts reach the printer.
            Model.ShowAssembledBy = true;
            Model.PrintOption.NoOfHeavyLabels = 0;
            Model.PrintOption.NoOfMissingItemsLabels = 0;
            Model.PrintOption.NoOfPriorityLabels = 0;
            Model.Heavy = false;
            Model.PrintOption.NoOfCheckLists = 0;
            Model.PrintOption.NoOfMainLabels = 0;
            Model.PrintOption.NoOfSecondaryLabels = 0;


            // For example, PrintChecklistAndMainLabel ends with 1 checklist, 1 main and 0
            // secondary labels, while PrintSecondaryLabelOnly ends with 0, 0 and 1.
            if (reprintType.HasValue)
            {
                switch (reprintType.Value)
                {
                    case ReprintTypeEnum.PrintChecklistOnly:
                        Model.PrintOption.NoOfCheckLists = 1;
                        break;
                    case ReprintTypeEnum.PrintChecklistAndMainLabel:
                        Model.PrintOption.NoOfCheckLists = 1;
                        Model.PrintOption.NoOfMainLabels = 1;
                        break;
                    case ReprintTypeEnum.PrintMainAndSecondaryLabel:
                        Model.PrintOption.NoOfMainLabels = 1;
                        Model.PrintOption.NoOfSecondaryLabels = 1;
                        break;
                    case ReprintTypeEnum.PrintMainLabelOnly:
                        Model.PrintOption.NoOfMainLabels = 1;
                        break;
                    case ReprintTypeEnum.PrintSecondaryLabelOnly:
                        Model.PrintOption.NoOfSecondaryLabels = 1;
                        break;

                }
            }

            GoBack();

            // Runs after the switch, because the history copies the counts that were just set.
            CreateReprintHistory();

            // Both flags are true only when a checklist is actually being printed; in main-only
            // mode NoOfCheckLists is 0, so both are false whatever the print options say.
            var showCheckListHeavyWeightOnlyOnHeavyWeightLabel = Model.PrintOption.HasAlternativeChecklist && Model.PrintOption.NoOfCheckLists > 0;
            var showCheckListHeavyWeightOnlyOnMediaWithCheckList = Model.PrintOption.PrintMediaWithChecklist && Model.PrintOption.NoOfCheckLists > 0;
            IAPPrintService.IAPPrintRequest(Model, true, _groupStockItems, false, true, showCheckListHeavyWeightOnlyOnHeavyWeightLabel, showCheckListHeavyWeightOnlyOnMediaWithCheckList, false, true);
        }
        /// <summary>
        /// Builds a separate print option that copies only the three counts the reprint sets and
        /// zeroes the others. It is sent without a callback, so its result is not checked, and it
        /// is dispatched before the print request.
        /// </summary>
        private void CreateReprintHistory()
        {
            var printOption = new MainLabelPrintOptionDTO()
            {
                NoOfCheckLists = Model.PrintOption.NoOfCheckLists,
                NoOfMainLabels = Model.PrintOption.NoOfMainLabels,
                NoOfSecondaryLabels = Model.PrintOption.NoOfSecondaryLabels,
                NoOfHeavyLabels = 0,
                NoOfPriorityLabels = 0,
                NoOfMissingItemsLabels = 0,
                NoOfFreeFormatLabels = 0,
                PrintTrayFlyer = false
            };

            DataService.DispatchRequest<CreateIAPPrintHistoryRequest, Common.Responses.EmptyResponse>(
                new CreateIAPPrintHistoryRequest
                {
                    PackId = Model.PackId,
                    PrintOptions = printOption,
                    IsReprint = true,
                    PrintAdditionalLabels = false
                }
                );
        }

        /// <summary>
        /// The id is read through Nullable.Value, which throws if the context carries no id.
        /// Convert.ToBoolean turns a missing flag into false. Both fields are set before the base
        /// call, so InitViewData can rely on them.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            PackId = GetIdFromContext(navigationContext).Value;
            _isLimitedUseItem = Convert.ToBoolean(GetValueFromContext("IsLimitedUsePack"));

            _groupStockItems = Convert.ToBoolean(GetValueFromContext("GroupItems"));
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Chooses the default mode: main label only for limited-use packs, otherwise checklist
        /// only. Setting the focus flag highlights the matching option in the view.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            if (IsLimitedUseItem)
            {
                reprintType = ReprintTypeEnum.PrintMainLabelOnly;
                IsMainFocused = true;
                return;
            }

            reprintType = ReprintTypeEnum.PrintChecklistOnly;
            IsCLFocused = true;
        }

        /// <summary>
        /// Publishes activation after the base handling, while deactivation below publishes before
        /// it, so the module event brackets the view's active period.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ActivateModule);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.DeactivateModule);
            base.OnViewDeactivated();
        }
        #endregion
    }
}
