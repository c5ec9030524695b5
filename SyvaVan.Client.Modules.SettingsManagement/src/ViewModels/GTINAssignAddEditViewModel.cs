/*
 * Drives the popup that assigns a GTIN code to a pack speciality or edits an existing assignment,
 * on top of the shared add/edit record workflow. In add mode the speciality name and id arrive as
 * navigation parameters; in edit mode the record is fetched by id. The two bound properties write
 * straight through to the Model DTO. Save runs validation first, then three soft checks: check
 * digit, site prefix and whether other specialities already use the code. Any failed check asks
 * the user to confirm before the base save runs.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.Utils;
    using SyvaVan.Common.Validation;
    using SyvaVan.Common.Validation.Admin;

    [Export(typeof(IGTINAssignAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class GTINAssignAddEditViewModel : AddEditRecordViewModel<GTINAssignFullDTO>, IGTINAssignAddEditViewModel
    {
        /// <summary>
        /// Settings lookup used only by Save, to read the site prefix that codes are checked
        /// against.
        /// </summary>
        private readonly ISettingsService _settingsService;

        #region Constructor(s)

        /// <summary>
        /// MEF Constructor for <see cref="GTINAssignAddEditViewModel"/>
        /// </summary>
        /// <param name="settingsService">The settings service.</param>
        [ImportingConstructor]
        public GTINAssignAddEditViewModel(ISettingsService settingsService)
        {
            _settingsService = settingsService;
            // The validator handles the hard rules; Save adds its own soft warnings on top once
            // the validator passes.
            this.Validator = new GTINAssignValidator();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the pack speciality.
        /// </summary>
        /// <value>The pack speciality.</value>
        public string PackSpeciality
        {
            get
            {
                return this.Model.PackSpeciality;
            }
            set
            {
                // Raises the change notification only on a real change, so re-setting the same
                // name does not refresh the bindings.
                if (this.Model.PackSpeciality != value)
                {
                    this.Model.PackSpeciality = value;
                    this.RaisePropertyChanged(() => this.PackSpeciality);
                }
            }
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string GTINCode
        {
            get
            {
                return this.Model.GTINCode;
            }
            set
            {
                // Same change guard as PackSpeciality; the value written here is the code that
                // Save inspects.
                if (this.Model.GTINCode != value)
                {
                    this.Model.GTINCode = value;
                    this.RaisePropertyChanged(() => this.GTINCode);
                }
            }
        }

        #endregion

        #region AddEditRecordViewModel<GTINAssignFullDTO> Overrides

        /// <summary>
        /// Called to navigate to this view for adding.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            // AdditionalInfo and AdditionalId are the keys the management view adds when the
            // selected speciality has no GTIN yet, carrying its name and id. The setter writes
            // into Model, so this follows the base call.
            this.Title = "Assign GTIN Code";
            this.PackSpeciality = GetValueFromContext("AdditionalInfo");
            this.Model.PackSpecialityId = this.GetIdFromContextParameter("AdditionalId");
        }

        /// <summary>
        /// Called to create the default model.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // New assignments start active and belong to the user's default site location.
            this.Model = new GTINAssignFullDTO
            {
                IsActive = true,
                SiteLocationId = this.AuthorizationService.DefaultSiteLocationId
            };
        }

        /// <summary>
        /// Called when navigating to this view for editing.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="callback">The callback.</param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Item Group";

            // The Model is replaced only when the response arrives, and callback runs after that
            // so later steps see the loaded record.
            this.DataService.DispatchRequest<GetGTINAssignRequest, GTINAssignResponse>(new GetGTINAssignRequest { EntityId = id }, response =>
            {
                this.Model = response.Entity;
                callback();
            });
        }

        /// <summary>
        /// Called when is getting the save permission
        /// </summary>
        /// <returns>A <see cref="PermissionEnum"></see> value. </returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Adding and editing both require the create permission.
            return PermissionEnum.Access_SettingsMan_GTINCreate;
        }

        /// <summary>
        /// Save
        /// </summary>
        public override void Save()
        {
            if (this.IsValid)
            {
                // Starts as true; each failed soft check clears it and appends a line to the
                // warning text.
                bool isConfirmed = true;

                StringBuilder sb = new StringBuilder("Please review the following items before saving");
                sb.AppendLine();

                // GS1 GTIN Check digit correct
                CheckDigitDTO checkDigit = GTINCheckDigitUtil.GetCheckDigit( this.Model.GTINCode.Substring(0, this.Model.GTINCode.Length-1));
                
                // The check digit is computed from every character but the last and compared with
                // the code's ending. For 12345678901231 the body 1234567890123 is checked, and the
                // code passes only if the utility returns 1.
                if (!this.Model.GTINCode.EndsWith(checkDigit.CheckDigit))
                {
                    sb.AppendFormat("{0} - Code check digit was expected to be {1}", Environment.NewLine, checkDigit.CheckDigit);
                    isConfirmed = false;
                }

                // Site prefix correct
                string siteCode = _settingsService.GetStringSetting(SettingEnum.GTIN_Code_SitePrefix);
                int prefixLength = siteCode.Length;
                // Skipped when no prefix is configured or the code is no longer than the prefix.
                // With prefix 501, 50112345678906 passes, 40112345678906 warns, and 501 alone is
                // not checked.
                if (prefixLength > 0 && this.Model.GTINCode.Length > prefixLength && siteCode != this.Model.GTINCode.Substring(0, prefixLength))
                {
                    sb.AppendFormat("{0} - Code was expected to start with site code of {1}.", Environment.NewLine, siteCode);
                    isConfirmed = false;
                }

                // Check if another speciality has this code 
                var otherSpecs = this.DataService.DispatchRequest<GetSpecialityByGTINRequest, SpecialitiesByGTINResponse>(new GetSpecialityByGTINRequest { GTINCode = this.Model.GTINCode, });

                // This request returns its response directly, so the result can be null and is
                // guarded before use.
                if (otherSpecs != null && otherSpecs.PackSpecialities != null && otherSpecs.PackSpecialities.Any())
                {
                    // The speciality being edited is taken out of the list, so a code that belongs
                    // only to itself raises no warning.
                    otherSpecs.PackSpecialities.Remove(PackSpeciality);
                    if (otherSpecs.PackSpecialities.Any())
                    {
                        isConfirmed = false;

                        sb.AppendFormat("{0} - Code already assigned to the following specialities:{0}", Environment.NewLine);

                        // The first name is indented by two spaces and later names are separated
                        // by commas, giving for example "  A, B".
                        string delimiter = "  ";
                        foreach (string speciality in otherSpecs.PackSpecialities)
                        {
                            sb.AppendFormat("{0}{1}", delimiter, speciality);
                            delimiter = ", ";
                        }
                    }

                }
                
                if (!isConfirmed)
                {
                    // Create message to user listing the warnings.
                    sb.AppendFormat("{0}{0}If you are happy with the format of this GTIN, please check save again", Environment.NewLine, checkDigit.CheckDigit);

                    // Clicking Save (true) proceeds with the base save. Clicking Check (false)
                    // does nothing, so the user stays in the form to correct the code.
                    this.RaiseConfirmInteractionRequest("Code format warnings", sb.ToString(), "Save", "Check", c =>
                    {
                        if (c) // Save
                        {
                            base.Save(); 
                        }
                    });
                }
                else
                {
                    base.Save();
                }
            }
            else
            {
                // Sets the rule set to "*" for the refresh that an empty property name triggers,
                // so every bound field shows its errors. It then goes back to the SaveOnly level
                // for later checks.
                this.ErrorCheckRuleSet = "*";
                this.RaisePropertyChanged(string.Empty);
                this.ErrorCheckRuleSet = ValidationLevel.SaveOnly.ToString();
            }
        }

        /// <summary>
        /// Dispatches the save request.
        /// </summary>
        /// <param name="onSaved">The callback invoked with the saved entity.</param>
        protected override void DispatchSaveRequest(Action<GTINAssignFullDTO> onSaved)
        {
            // Sends the current Model and passes the entity returned by the server to onSaved, not
            // the local copy.
            this.DataService.DispatchRequest<SaveGTINAssignRequest, GTINAssignResponse>(new SaveGTINAssignRequest { Entity = this.Model }, response =>
            {
                onSaved(response.Entity);
            });
        }

        /// <summary>
        /// Raises the <see cref="E:Saved" /> event.
        /// </summary>
        /// <param name="entity">The entity.</param>
        protected override void OnSaved(GTINAssignFullDTO entity)
        {
            base.OnSaved(entity);
        }

        #endregion
    }
}
