/*
 * Builds the list of next-flag-cycle alerts shown for a pack, one row per process stage whose
 * display flag is set on the PackAlertDTO taken from the region context. OnNavigatedToView
 * replaces Alerts with an empty collection and then calls AddAlert for each flagged stage in a
 * fixed order, passing that stage's lot number. AddAlert reads the shared Model each time. It
 * works out the next flagged cycle from FlagFirstCycle, FlagNextCycle, FlagOccurence and
 * PackCurrentLotNumber, moves it past the stage's own lot number where needed, and appends an
 * Alert row. Model must be set before any AddAlert call, since every branch reads it directly.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IAlertViewNextCylesViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AlertViewNextCylesViewModel : ViewModelWithModel<PackAlertDTO>, IAlertViewNextCylesViewModel
    {
        private const int _defaultFlagOccurence = 1;
        private const int _messageLength = 255;
        private ObservableCollection<Alert> _alerts = new ObservableCollection<Alert>();        

        /// <summary>
        /// One grid row: the stage label in Function and the computed cycle in FlagCycle, which is
        /// 0 when no cycle could be worked out.
        /// </summary>
        public class Alert
        {
            public string Function
            {
                get;
                set;
            }

            public int FlagCycle
            {
                get;
                set;
            }
        }

        public AlertViewNextCylesViewModel()
        {
        }

        /// <summary>
        /// A change is raised only when a different instance is assigned, so the view rebinds after
        /// each navigation; rows added later reach the view through the collection's own
        /// notifications.
        /// </summary>
        public ObservableCollection<Alert> Alerts
        {
            get { return _alerts; }
            set
            {
                if (_alerts != value)
                {
                    _alerts = value;
                    RaisePropertyChanged(() => Alerts);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The region context has to hold a PackAlertDTO; a null Model would make the first
            // flag check below throw.
            this.Model = navigationContext.NavigationService.Region.Context as PackAlertDTO;

            // A new collection per navigation keeps rows from a previous pack from piling up, and
            // assigning it through the property tells the view to rebind.
            this.Alerts = new ObservableCollection<Alert>();
           
            // Rows appear in the order of these checks, not sorted by cycle; a stage whose flag is
            // false gets no row at all.
            if (this.Model.IsMsgDisplayedInDirtyArea)
            {
                AddAlert("Wash Returns", this.Model.ReturnLotNumber);
            }
            if (this.Model.IsMsgDisplayedInWashInspection)
            {
                AddAlert("Wash Inspection", this.Model.WashInspectionLotNumber);
            }
            if (this.Model.IsMsgDisplayedInManualWash)
            {
                AddAlert("Manual Wash", this.Model.ManualWashLotNumber);
            }
            if (this.Model.IsMsgDisplayedInWasherLoad)
            {
                AddAlert("Washer Load", this.Model.WasherLoadLotNumber);
            }
            if (this.Model.IsMsgDisplayedInWasherUnload)
            {
                AddAlert("Washer Unload", this.Model.WasherUnLoadLotNumber);
            }
            if (this.Model.IsMsgDisplayedInStorageCabinetLoad)
            {
                AddAlert("Storage Cabinet Load", this.Model.StorageCabinetLoadLotNumber);
            }
            if (this.Model.IsMsgDisplayedInStorageCabinetUnload)
            {
                AddAlert("Storage Cabinet Unload", this.Model.StorageCabinetUnLoadLotNumber);
            }
            if (this.Model.IsMsgDisplayedInPacking)
            {
                AddAlert("IAP", this.Model.IAPLotNumber);
            }
            if (this.Model.IsMsgDisplayedInPackTimer)
            {
                AddAlert("Pack Timer", this.Model.IAPTimerLotNumber);
            }
            if (this.Model.IsMsgDisplayedInIAPInspection)
            {
                AddAlert("IAP Inspection", this.Model.IAPInspectionLotNumber);
            }
            if (this.Model.IsMsgDisplayedInAutoClaveLoad)
            {
                AddAlert("Autoclave Load", this.Model.AutoclaveLoadLotNumber);
            }
            if (this.Model.IsMsgDisplayedInAutoClaveUnload)
            {
                AddAlert("Autoclave Unload", this.Model.AutoclaveUnLoadLotNumber);
            }
            if (this.Model.IsMsgDisplayedInDespatch)
            {
                AddAlert("Despatch", this.Model.DespatchLotNumber);
            }
            if (this.Model.IsMsgDisplayedInTheatre)
            {
                AddAlert("Theatre Patient", this.Model.TheatreLotNumber);
            }
        }

        /// <summary>
        /// Works out the next flagged cycle: a future FlagFirstCycle wins, then a future
        /// FlagNextCycle, otherwise a multiple of FlagOccurence is stepped on from whichever base
        /// is set. Those fallback branches read FlagOccurence.Value, so they run only when
        /// FlagOccurence has a non-zero value.
        /// </summary>
        private void AddAlert(string function, int lotNumber)
        {
            // Stays 0 when no branch applies, that is, when neither flag cycle lies ahead and
            // FlagOccurence is null or 0.
            int next = 0;

            if (this.Model.FlagFirstCycle.HasValue && this.Model.FlagFirstCycle > this.Model.PackCurrentLotNumber)
            {
                // next flag is the flag first cycle 
                next = this.Model.FlagFirstCycle.Value;
            }
            else if (this.Model.FlagNextCycle.HasValue && this.Model.FlagNextCycle > this.Model.PackCurrentLotNumber)
            {
                // flag next cycle
                next = this.Model.FlagNextCycle.Value;
            }
            else if (this.Model.FlagNextCycle.HasValue && this.Model.FlagOccurence.GetValueOrDefault() != 0)
            {
                // Reached once FlagNextCycle is set but not ahead of the current lot; whole
                // occurrences are stepped forward from that base. Example: current 12,
                // FlagNextCycle 5, FlagOccurence 3 gives 7/3, floored to 2, then 2*3+5 = 11.
                decimal m = (this.Model.PackCurrentLotNumber - this.Model.FlagNextCycle.Value) / this.Model.FlagOccurence.Value;
                // A zero step count is raised to one so the result lands one full occurrence past
                // the base instead of on the base itself.
                if (m == 0) m = 1;
                decimal result = Math.Floor(Math.Abs(m));
                int inter = (int)(result * this.Model.FlagOccurence.Value);
                next = inter + this.Model.FlagNextCycle.Value;
            }
            else if (this.Model.FlagFirstCycle.HasValue && this.Model.FlagOccurence.GetValueOrDefault() != 0)
            {
                // Same stepping as above, taken only when FlagNextCycle has no value and
                // FlagFirstCycle is set and not ahead of the current lot.
                decimal m = (this.Model.PackCurrentLotNumber - this.Model.FlagFirstCycle.Value) / this.Model.FlagOccurence.Value;
                if (m == 0) m = 1;
                decimal result = Math.Floor(Math.Abs(m));
                int inter = (int)(result * this.Model.FlagOccurence.Value);
                next = inter + this.Model.FlagFirstCycle.Value; // Next >= FlagFirstCycle
            }
            else if (this.Model.FlagOccurence.GetValueOrDefault() != 0)
            {
                // With no base cycle, the result is the largest multiple of FlagOccurence not
                // above the current lot: current 10, FlagOccurence 4 gives 8.
                decimal result = Math.Floor(Math.Abs((decimal)(this.Model.PackCurrentLotNumber / this.Model.FlagOccurence.Value)));
                next = (int)(result * this.Model.FlagOccurence.Value);
            }

            // find out the next alert warning base on the lot number
            if (lotNumber >= next)
            {
                // When the stage's lot has already reached the computed cycle, the next flag is
                // set one occurrence past that lot: lot 20, computed 11, FlagOccurence 3 gives 23.
                if (this.Model.FlagOccurence.HasValue)
                {
                    next = this.Model.FlagOccurence.Value + lotNumber;
                }
            }

            // For a positive FlagOccurence the step above has already moved next past lotNumber,
            // so this reset to 0 only acts when FlagOccurence is null.
            if (lotNumber >= next)
            {
                if (!this.Model.FlagOccurence.HasValue)
                {
                    // if no value, show empty
                    next = 0;
                }
            }

            var item = new AlertViewNextCylesViewModel.Alert() { Function = function, FlagCycle = next };
            Alerts.Add(item);
        }
    }
}
