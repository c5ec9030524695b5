/*
 * Wraps a PackFullDTO to collect who requested a version change, who implemented it and why,
 * checked by PackVersioningValidator. Each of these setters also raises IsFieldsValid, so bound
 * controls re-check validity after every edit. IsVersionUpdateMandatory combines the model's flag,
 * a forced flag from the constructor and a global setting. It is overridden to false for an
 * existing pack whose Lot is zero. The view model never saves on its own: CanSave is false and
 * Save is empty, so edits go only into Model.
 */
using System;
using System.Linq.Expressions;
using FluentValidation;
using FluentValidation.Results;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.CustomValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed class VersioningViewModel : EditableViewModel<PackFullDTO>, IVersioningViewModel
    {
        #region Members and Constructor
        private readonly ISettingsService _settingsService;
        private bool _forceVersionUpdate;

        public VersioningViewModel(PackFullDTO model, ISettingsService settingsService, IAuthorizationService authorizationService)
        {
            Model = model;
            Validator = new PackVersioningValidator();
            if (authorizationService != null)
                ChangeImplementedBy = authorizationService.OperatorFullName;
            _settingsService = settingsService;
            _forceVersionUpdate = false;
        }

        /// <summary>
        /// This overload is the same as the one above, except the caller can make the version
        /// update mandatory whatever the model or settings say.
        /// </summary>
        public VersioningViewModel(PackFullDTO model, ISettingsService settingsService, IAuthorizationService authorizationService, bool forceVersionUpdate)
        {
            Model = model;
            Validator = new PackVersioningValidator();
            if (authorizationService != null)
                ChangeImplementedBy = authorizationService.OperatorFullName;
            _settingsService = settingsService;
            _forceVersionUpdate = forceVersionUpdate;
        }

        #endregion

        #region Properties

        public string ChangeRequestedBy
        {
            get { return Model.ChangeRequestedBy; }
            set
            {
                if (Model.ChangeRequestedBy == value) return;

                Model.ChangeRequestedBy = value;
                RaisePropertyChanged(() => ChangeRequestedBy);
                // Validity is re-evaluated on every change, because IsFieldsValid has no field of
                // its own and is computed each time it is read.
                RaisePropertyChanged(() => IsFieldsValid);
            }
        }

        public string ChangeImplementedBy
        {
            get { return Model.ChangeImplementedBy; }
            set
            {
                if (Model.ChangeImplementedBy == value) return;

                Model.ChangeImplementedBy = value;
                RaisePropertyChanged(() => ChangeImplementedBy);
                RaisePropertyChanged(() => IsFieldsValid);
            }
        }

        public string ChangeReason
        {
            get { return Model.ChangeReason; }
            set
            {
                if (Model.ChangeReason == value) return;

                Model.ChangeReason = value;
                RaisePropertyChanged(() => ChangeReason);
                RaisePropertyChanged(() => IsFieldsValid);
            }
        }

        public bool IsFieldsValid
        {
            get { return GetValidatorResult().IsValid; }
        }

        private ValidationResult GetValidatorResult()
        {
            // The rule set "*" makes FluentValidation run every rule set, including rules outside
            // any named set.
            return Validator.Validate(Model, null, "*");
        }

        public bool IsVersionUpdateMandatory
        {
            get
            {
                // `&&` binds tighter than `||`, so this is (model flag) OR forced OR the
                // enforcement setting. The setting is read even when Model is null.
                var retVal = Model != null && Model.IsVersioningRequired || _forceVersionUpdate ||  _settingsService.GetBooleanSetting(SettingEnum.VersioningEnforcementEnabled);;
                // A saved pack (non-empty Id) with Lot 0 is never mandatory, even when forced. For
                // example, Id set and Lot 0 gives false, while Id empty keeps the computed value.
                if (Model != null && Model.Id != Guid.Empty && Model.Lot == 0)
                    retVal = false;

                return retVal;
            }
        }

        public bool IsDisplayUpdateMessage
        {
            // The update message shows only for a new pack (empty Id) whose update is not
            // mandatory.
            get { return Model != null && Model.Id == Guid.Empty && !IsVersionUpdateMandatory; }
        }

        #endregion

        #region IValidationAware

        /// <summary>
        /// Performs custom validation against the models properties
        /// </summary>
        /// <returns>Validation results</returns>
        protected override ValidationResult Validate()
        {
            ValidationResult result = GetValidatorResult();

            if (!result.IsValid)
                RaisePropertyChanged(string.Empty);

            return result;
        }

        #endregion

        #region ISaveAware

        public override bool CanSave()
        {
            return false;
        }

        public override void Save()
        {
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Left empty because the model is always supplied through the constructor.
        /// </summary>
        protected override void CreateDefaultModel()
        {
        }
        #endregion
    }
}
