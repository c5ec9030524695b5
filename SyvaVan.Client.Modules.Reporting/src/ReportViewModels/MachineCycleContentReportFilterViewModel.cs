/*
 * Backs the filter popup for the machine cycle content report, editing a
 * ReportMachineCycleContentFilterDTO held by the base class. When view data is initialised, it
 * asks the lookups service for either washers or autoclaves, depending on the active module. The
 * matching AddLookupsToMachineList overload then turns the returned headers into id/description
 * pairs for the machine picker. MachineId and Cycle write straight through to Filter. A search
 * only proceeds once the FluentValidation validator accepts the filter; otherwise every rule set
 * is checked and the bindings are refreshed so the errors show.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Autoclave;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Common.TransferObjects.Washer;
    using SyvaVan.Common.Validation;
    using SyvaVan.Common.Validation.Report;
    using FluentValidation;
    using Microsoft.Practices.Prism.ViewModel;
    using SyvaVan.Client.Infrastructure.ViewModels;

    [Export(typeof(IMachineCycleContentReportFilterViewModel))]
    public sealed class MachineCycleContentReportFilterViewModel : ReportFilterSearchViewModel<ReportMachineCycleContentFilterDTO>, IMachineCycleContentReportFilterViewModel
    {
        #region Private Variable

        /// <summary>
        /// Picker items built by AddLookupsToMachineList; null until something assigns MachineList.
        /// </summary>
        private IList<ForeignKeyItem> _machineList;

        /// <summary>
        /// Created once in the constructor; both Validate overloads return null if it is ever
        /// absent.
        /// </summary>
        private IValidator<ReportMachineCycleContentFilterDTO> _validator;

        #endregion
        #region Ctor

        /// <summary>
        /// Default Constructor
        /// </summary>
        [ImportingConstructor]
        public MachineCycleContentReportFilterViewModel()
        { 
            _validator = new MachineCycleContentValidator();
        }

        /// <summary>
        /// Filled by MEF only after the constructor has run, so the constructor cannot use it.
        /// </summary>
        [Import]
        public ILookupsDataService LookupsDataService { get; set; }

        #endregion

        #region Public

        public string Title
        {
            get { return "Machine Cycle Content Report Filter"; }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Clear the initial data state
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The label depends on the active module, so it is re-read each time the view data is
            // initialised.
            this.RaisePropertyChanged(() => this.MachineLabel);
            if (this.AuthorizationService.ActiveModule.HasValue)
            {
                if (this.AuthorizationService.ActiveModule.Value == ModuleEnum.WasherModule)
                {
                    // The method group binds to the WasherHeaderDTO overload because of the
                    // callback's parameter type; the washer list arrives through that callback,
                    // not as a return value.
                    LookupsDataService.GetAllWasherList(AddLookupsToMachineList, false);
                }
                else if (this.AuthorizationService.ActiveModule.Value == ModuleEnum.SterilisingModule)
                {
                    // Same pattern for autoclaves; with no active module, or any other module, no
                    // lookup is made and MachineList keeps its previous value.
                    LookupsDataService.GetAllAutoclaveList(AddLookupsToMachineList, false);
                }
            }
        }

        /// <summary>
        /// Load the lookup tables for the Washer list
        /// </summary>
        public void AddLookupsToMachineList(IList<WasherHeaderDTO> washerList)
        {
            // Maps each washer to its Id and Name; assigning the new list raises MachineList
            // change notification, and an empty input gives an empty picker.
            this.MachineList =
                (from w in washerList
                 select new ForeignKeyItem
                 {
                     Id = w.Id,
                     Description = w.Name
                 }).ToList();
        }

        /// <summary>
        /// Load the lookup tables for the Autoclave list
        /// </summary>
        public void AddLookupsToMachineList(IList<AutoclaveHeaderDTO> autoclaveList)
        {
            this.MachineList =
                (from w in autoclaveList
                 select new ForeignKeyItem
                 {
                     Id = w.Id,
                     Description = w.Name
                 }).ToList();
        }

        /// <summary>
        /// Create and default the filter
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportMachineCycleContentFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                delegate(ReportMachineCycleContentFilterDTO filter)
                {
                    callback(filter);
                });

            // Called once the base call returns, not from inside the callback, so it does not wait
            // for the callback to run.
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.MachineCycleContentReportFilter;
        }

        #endregion

        #region Public Properties

        public string MachineLabel
        {
            get
            {
                // Any module other than the washer module, including sterilising, shows Autoclave.
                if (this.AuthorizationService.ActiveModule.Value == ModuleEnum.WasherModule)
                {
                    return "Washer";
                }
                else
                {
                    return "Autoclave";
                }
            }
        }

        public Guid? MachineId
        {
            // Reads and writes go straight to the Filter DTO; notification fires only when the
            // value actually changes.
            get { return this.Filter.MachineId; }
            set
            {
                if (this.Filter.MachineId != value)
                {
                    this.Filter.MachineId = value;
                    this.RaisePropertyChanged(() => this.MachineId);
                }
            }
        }

        public IList<ForeignKeyItem> MachineList
        {
            get { return _machineList; }
            set
            {
                // Reference comparison: assigning the same list instance does nothing, while any
                // new list notifies even if its contents are equal.
                if (_machineList != value)
                {
                    _machineList = value;
                    this.RaisePropertyChanged(() => this.MachineList);
                }
            }
        }

        public int? Cycle
        {
            get { return this.Filter.Cycle; }
            set
            {
                if (this.Filter.Cycle != value)
                {
                    this.Filter.Cycle = value;
                    this.RaisePropertyChanged(() => this.Cycle);
                }
            }
        }

        /// <summary>
        /// Override the Search command.
        /// </summary>
        protected override void Search()
        {
            if (this.IsValid)
            {
                base.Search();
            }
            else
            {
                this.IsErrorReportingDisabled = false;
                // All rule sets are switched on so the refresh below reports every error;
                // afterwards the default level is restored so later checks go back to the default
                // rule set.
                this.ErrorCheckRuleSet = "*";

                // An empty property name marks every property as changed, so bindings re-evaluate
                // while the rule set is still '*'.
                this.RaisePropertyChanged(string.Empty);

                this.ErrorCheckRuleSet = ValidationLevel.Default.ToString();
            }
        }

        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // Checks the whole filter against all rule sets ('*').
            return _validator == null ? null : _validator.Validate(Filter, ruleSet: "*");
        }

        protected override FluentValidation.Results.ValidationResult Validate(string propertyName, string ruleSet)
        {
            // Limits validation to one property under one rule set, for example only Cycle under
            // Default.
            return _validator == null ? null : _validator.Validate(Filter, new RuleSetMemberNameValidatorSelector(new[] { propertyName }, new[] { ruleSet }));
        }

        #endregion

    }
}
