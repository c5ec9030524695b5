/*
 * Lets a user renumber a run of a washer's or autoclave's cycles. Navigation builds a fresh
 * CycleChangeDTO with the machine type and id, then asks the data service for that machine's
 * cycles, which fill the full, start and end choice lists. Picking a start or an end recomputes
 * the smallest and largest allowed new starting number from the neighbouring cycles in list order.
 * Saving asks for confirmation when no end is chosen, sends the model and goes back on success.
 * Every cycle number is read from the leading digits of an item's description.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Infrastructure.ViewModels;
    using Infrastructure.Services;
    using Microsoft.Practices.Prism.Regions;
    using Common.TransferObjects.Admin;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Validation.Inventory;

    using Common.TransferObjects;

    [Export(typeof(IMachineAdjustCyclesViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class MachineAdjustCyclesViewModel : AddEditRecordViewModel<CycleChangeDTO>, IMachineAdjustCyclesViewModel
    {
        /// <summary>
        /// Bounds offered for CycleNoNew. They live in the view model, not the model, and are reset
        /// to 0 and Constants.MaxCycleNumber on each navigation.
        /// </summary>
        private int _cycleNoNewMinimum;
        private int _cycleNoNewMaximum;

        [ImportingConstructor]
        public MachineAdjustCyclesViewModel(ILookupsDataService dataService)
        {
            this.Validator = new CycleChangeValidator();
        }

        /// <summary>
        /// Changing the start narrows the end choices to cycles listed after it, or restores the
        /// full list when the start is cleared. It then recomputes the allowed range, which also
        /// clears any chosen end.
        /// </summary>
        public Guid? CycleNoStart
        {
            get
            {
                return Model.CycleStartId;
            }

            set
            {
                if (Model.CycleStartId != value)
                {
                    Model.CycleStartId = value;
                    this.RaisePropertyChanged(() => this.CycleNoStart);
                    this.CycleNosEnd = value.HasValue ? GetCycleNumbersWithForeignKeysItem(value.Value, true) : this.CycleNos;
                    SetAllowedCycleNumberRange(true);
                }
            }
        }

        public IList<ForeignKeyItem> CycleNosStart
        {
            get => Model.CycleNosStart;
            set
            {
                if (Model.CycleNosStart != value)
                {
                    Model.CycleNosStart = value;
                    this.RaisePropertyChanged(() => this.CycleNosStart);
                }
            }
        }


        /// <summary>
        /// Choosing an end only tightens the maximum; the minimum set from the start is lowered
        /// only if it would exceed that maximum.
        /// </summary>
        public Guid? CycleNoEnd
        {
            get
            {
                return Model.CycleEndId;
            }

            set
            {
                if (Model.CycleEndId != value)
                {
                    Model.CycleEndId = value;
                    this.RaisePropertyChanged(() => this.CycleNoEnd);
                    SetAllowedCycleNumberRange(false);
                }
            }
        }

        public IList<ForeignKeyItem> CycleNosEnd
        {
            get => Model.CycleNosEnd;
            set
            {
                if (Model.CycleNosEnd != value)
                {
                    Model.CycleNosEnd = value;
                    this.RaisePropertyChanged(() => this.CycleNosEnd);
                }
            }
        }

        /// <summary>
        /// The setter stores any value; keeping it inside CycleNoNewMinimum..CycleNoNewMaximum is
        /// done only by SetAllowedCycleNumberRange.
        /// </summary>
        public int? CycleNoNew
        {
            get
            {
                return Model.CycleNoNew;
            }

            set
            {
                if (Model.CycleNoNew != value)
                {
                    Model.CycleNoNew = value;
                    this.RaisePropertyChanged(() => this.CycleNoNew);
                }
            }
        }

        public string Reason
        {
            get
            {
                return Model.Reason;
            }

            set
            {
                if (Model.Reason != value)
                {
                    Model.Reason = value;
                    this.RaisePropertyChanged(() => this.Reason);
                }
            }
        }

        /// <summary>
        /// Unlike the model-backed properties, these setters raise PropertyChanged even when the
        /// value is unchanged.
        /// </summary>
        public int CycleNoNewMinimum
        {
            get
            {
                return _cycleNoNewMinimum;
            }

            set
            {
                _cycleNoNewMinimum = value;
                this.RaisePropertyChanged(() => this.CycleNoNewMinimum);
            }
        }

        public int CycleNoNewMaximum
        {
            get
            {
                return _cycleNoNewMaximum;
            }

            set
            {
                _cycleNoNewMaximum = value;
                this.RaisePropertyChanged(() => this.CycleNoNewMaximum);
            }
        }

        /// <summary>
        /// The machine's full cycle list in the order the service returns it. That order, not
        /// numeric value, is what "before" and "after" mean in the range helpers.
        /// </summary>
        public IList<ForeignKeyItem> CycleNos
        {
            get => Model.CycleNos;
            set
            {
                if (Model.CycleNos != value)
                {
                    Model.CycleNos = value;
                    this.RaisePropertyChanged(() => this.CycleNos);
                }
            }
        }

        /// <summary>
        /// Works out which new starting numbers keep the renumbered block from running into its
        /// neighbours in list order. Nothing happens when the start is being set but is null.
        /// </summary>
        private void SetAllowedCycleNumberRange(bool isStartSet)
        {
            if (isStartSet && CycleNoStart != null)
            {
                // The lowest allowed number is one past the last cycle listed before the start (1
                // when none precede it), capped at the start's own number. E.g. numbers 5, 8, 10,
                // 12 with start 10: the last before is 8, so the minimum is 9.
                var cycleNo = GetCycleNumbers(CycleNoStart.Value, false).LastOrDefault() + 1;
                var currentCycleNoMinimum = GetCycleNumber(CycleNoStart.Value);
                
                if (cycleNo < 0)
                {
                    cycleNo = 0;
                }
                else if (cycleNo > currentCycleNoMinimum)
                {
                    cycleNo = currentCycleNoMinimum;
                }

                CycleNoNewMinimum = cycleNo;
                // Clearing the end forces a new end choice from the narrowed list. The end
                // setter's recompute then does nothing, because the end is null.
                CycleNoEnd = null;
                CycleNoNewMaximum = Constants.MaxCycleNumber;

                // A blank new number takes the start's current number (10 in the example above).
                // One below the minimum is raised to it; higher values are kept.
                if (CycleNoNew == null)
                {
                    CycleNoNew = currentCycleNoMinimum;
                }
                else if (CycleNoNew.Value < cycleNo)
                {
                    CycleNoNew = cycleNo;
                }
            }
            else if (!isStartSet)
            {
                if (CycleNoStart != null && CycleNoEnd != null)
                {
                    var lastCycle = GetCycleNumber(CycleNoEnd.Value);
                    // The block size is the end number minus the start number. The ceiling is the
                    // first cycle listed after the end. FirstOrDefault gives 0 when none follows,
                    // and 0 is then treated as no ceiling.
                    var noOfCyclesToChange = lastCycle- GetCycleNumber(CycleNoStart.Value);
                    var cycleNoMaximum = GetCycleNumbers(CycleNoEnd.Value, true).FirstOrDefault();

                    if (cycleNoMaximum == 0)
                    {
                        cycleNoMaximum = Constants.MaxCycleNumber;
                    }

                    // Subtracting the block size and one keeps the last renumbered cycle below the
                    // next one. E.g. start 10, end 12, next 20: 20 - 2 - 1 = 17, so the block can
                    // become at most 17..19.
                    var newCycleNoMaximum = cycleNoMaximum - noOfCyclesToChange - 1;

                    if (newCycleNoMaximum < 0)
                    {
                        newCycleNoMaximum = 0;
                    }

                    CycleNoNewMaximum = newCycleNoMaximum;

                    // The minimum is lowered rather than the maximum raised, so the bounds never
                    // invert. CycleNoNew is then pulled inside them, and a null CycleNoNew stays
                    // null.
                    if (this.CycleNoNewMinimum > newCycleNoMaximum)
                    {
                        this.CycleNoNewMinimum = newCycleNoMaximum;
                    }

                    if (CycleNoNew > newCycleNoMaximum)
                    {
                        CycleNoNew = newCycleNoMaximum;
                    }
                    else if (CycleNoNew < CycleNoNewMinimum)
                    {
                        CycleNoNew = CycleNoNewMinimum;
                    }
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Bounds start at the widest range before any cycle is selected.
            this.CycleNoNewMinimum = 0;
            this.CycleNoNewMaximum = Constants.MaxCycleNumber;

            // The base navigation makes a new default model, so it runs before the machine type
            // and id are set on the model.
            base.OnNavigatedToView(navigationContext, callback);

            // A second fresh model replaces whatever the base produced. The machine type, the id
            // and the fetched lists therefore land on a clean CycleChangeDTO.
            this.CreateDefaultModel();
            this.Model.MachineType = navigationContext.Parameters["MachineType"].ToString();
            // Only the exact string "Washer" picks the washer title. Any other machine type is
            // treated as an autoclave, matching GetSavePermission.
            if (this.Model.MachineType == "Washer")
            {
                this.Title = "Washer Cycle Management";
            }
            else
            {
                this.Title = "Autoclave Cycle Management";
            }

            // Without an id, no cycle list is requested and the lists stay as the new model left
            // them. Guid.Parse throws if the id is not in Guid form.
            if (navigationContext.Parameters["id"] != null)
            {
                this.Model.MachineId = Guid.Parse(navigationContext.Parameters["id"]);
                DataService.DispatchRequest<CycleChangeRequest, CycleChangeResponse>(
                    new CycleChangeRequest() { CycleChange = Model },
                    (response) =>
                    {
                        // The same response list seeds all three lists; the end list is narrowed
                        // later, once a start is chosen.
                        this.CycleNos = response.Entity.CycleNos;
                        this.CycleNosStart = response.Entity.CycleNos;
                        this.CycleNosEnd = response.Entity.CycleNos;
                    });
            }
        }

        /// <summary>
        /// Each new model also sets IsErrorReportingDisabled.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            this.IsErrorReportingDisabled = true;
           this.Model = new CycleChangeDTO();
        }

        protected override void DispatchSaveRequest(Action<CycleChangeDTO> onSaved)
        {
            // With no end chosen the save covers every cycle from the start onward, so the user
            // must confirm first. The message quotes the start number and the highest number in
            // the whole list, or 0 if the list is empty.
            if (Model.CycleEndId == null)
            {
                RaiseConfirmInteractionRequest(
                    "No End Cycle Number selected",
                    $"Are you sure you want to change all the cycle numbers starting from {(Model.CycleStartId.HasValue ? GetCycleNumber(Model.CycleStartId.Value).ToString() : string.Empty)} up to and including {Model.CycleNos.Select(c => GetCycleNumber(c.Id)).DefaultIfEmpty().Max()}",
                    (confirm) =>
                    {
                        if (confirm)
                        {
                            // Declining drops the save without sending any request.
                            ProcessSave();
                        }
                    });
            }
            else
            {
                ProcessSave();
            }
        }

        private void ProcessSave()
        {
            this.DataService.DispatchRequest<SaveCycleChangeRequest, SaveCycleChangeResponse>(
                   new SaveCycleChangeRequest() { CycleChange = Model },
                   (response) =>
                   {
                       // On failure the view stays open with its entries; only success navigates
                       // back.
                       if (response.IsSuccess)
                       {
                           this.GoBack();
                       }
                   });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Permission follows the same "Washer" test as the title.
            if (this.Model.MachineType == "Washer")
            {
                return PermissionEnum.Cycle_Set_Management_Washer;
            }
            else
            {
                return PermissionEnum.Cycle_Set_Management_Autoclave;
            }
        }

        /// <summary>
        /// Does nothing; the id is read and the cycle list loaded in OnNavigatedToView instead.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {                 
        }

        /// <summary>
        /// Finds the item with this id in CycleNos and reads only the digits at the very start of
        /// its Description, because "[0-9]*" also matches an empty string at position 0. A
        /// description such as "12 (old)" gives 12, so descriptions are expected to begin with
        /// digits.
        /// </summary>
        private int GetCycleNumber(Guid cycleId)
        {
            return Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(this.CycleNos.Where(s => s.Id == cycleId).Select(c => c.Description).FirstOrDefault(), "[0-9]*").Value);
        }

        /// <summary>
        /// Numbers come back in list order, so Last gives the nearest preceding cycle and First the
        /// nearest following one.
        /// </summary>
        private List<int> GetCycleNumbers(Guid cycleId, bool isGreaterThan)
        {
            var cycleNumbers = new List<int>();

            foreach (var cycleNo in GetCycleNumbersWithForeignKeysItem(cycleId, isGreaterThan))
            {
                cycleNumbers.Add(GetCycleNumber(cycleNo.Id));
            }

            return cycleNumbers;
        }

        /// <summary>
        /// Walks CycleNos once. With isGreaterThan it returns the items strictly after the given
        /// id; otherwise it returns those strictly before it. If the id is absent, the "after" list
        /// is empty and the "before" list holds every item.
        /// </summary>
        private List<ForeignKeyItem> GetCycleNumbersWithForeignKeysItem(Guid cycleId, bool isGreaterThan)
        {
            var cycleNumbers = new List<ForeignKeyItem>();
            var isInRange = false;
            foreach (var cycleNumber in this.CycleNos)
            {
                if (isGreaterThan)
                {
                    if (isInRange)
                    {
                        cycleNumbers.Add(cycleNumber);
                    }

                    if (cycleNumber.Id == cycleId)
                    {
                        isInRange = true;
                    }
                }
                else
                {
                    if (cycleNumber.Id == cycleId)
                    {
                        isInRange = true;
                        break;
                    }

                    if (!isInRange)
                    {
                        cycleNumbers.Add(cycleNumber);
                    }
                }
            }

            return cycleNumbers;
        }
    }
}
