/*
 * Lets a user copy an existing consultant preference onto a new hospital, consultant and procedure
 * combination and save that copy. Navigation builds the model either from a preference passed in
 * the region context or from one fetched by id. Both paths record the source ids next to the
 * editable ones. InitViewData loads the consultant, procedure and hospital pick lists. Duplicate
 * validates the model, checks whether a changed procedure has clusters, and may ask the user
 * before calling the inherited Save. OnSaved then opens the new preference only if the user chose
 * to see it.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FluentValidation.Results;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;

#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Exported under its interface for composition; KeepAlive false lets the Prism region drop the
    /// instance once it is navigated away from, so each visit starts with a fresh view model.
    /// </summary>
    [Export(typeof (IConsultantPreferencesDuplicateViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ConsultantPreferencesDuplicateViewModel : AddEditRecordViewModel<ConsultantPreferenceDuplicateDTO>, IConsultantPreferencesDuplicateViewModel
    {
        #region Fields

        /// <summary>
        /// Only used to fetch the hospital list in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;

        private readonly DelegateCommand _duplicateCommand;
        private readonly DelegateCommand _cancelCommand;

        private ObservableCollection<ConsultantListDTO> _consultants;
        private ObservableCollection<ProcedureListDTO> _procedures;
        private ObservableCollection<ForeignKeyItem> _hospitals;
        /// <summary>
        /// True only after the user picks "Show" in the cluster prompt; OnSaved reads it to decide
        /// whether to open the new preference.
        /// </summary>
        private bool _showNewCP;

        /// <summary>
        /// Navigation parameter naming the calling screen; when it is "CPManagePacks" the
        /// Show/Don't Show prompt is skipped.
        /// </summary>
        private string _fromFunction;

        #endregion

        [ImportingConstructor]
        public ConsultantPreferencesDuplicateViewModel(ILookupsDataService lookupsDataService, IConsultantPreferenceDuplicateValidator cpdv)
        {
            _lookupsDataService = lookupsDataService;

            _duplicateCommand = new DelegateCommand(Duplicate);
            _cancelCommand = new DelegateCommand(Cancel);

            // The injected validator is wrapped by a ConsultantPreferenceDuplicateValidator, which
            // Validate runs against the model.
            Validator = new ConsultantPreferenceDuplicateValidator(cpdv);
        }

        #region Properties

        /// <summary>
        /// These three id properties read and write the model directly and raise change
        /// notification only when the value actually differs.
        /// </summary>
        public Guid ConsultantId
        {
            get { return Model.ConsultantId; }
            set
            {
                if (Model.ConsultantId != value)
                {
                    Model.ConsultantId = value;
                    RaisePropertyChanged(() => ConsultantId);
                }
            }
        }

        public Guid ProcedureId
        {
            get { return Model.ProcedureId; }
            set 
            { 
                if (Model.ProcedureId != value)
                {
                    Model.ProcedureId = value;
                    RaisePropertyChanged(() => ProcedureId);
                }
            }
        }

        public Guid HospitalId
        {
            get { return Model.HospitalId; }
            set
            {
                if (Model.HospitalId != value)
                {
                    Model.HospitalId = value;
                    RaisePropertyChanged(() => HospitalId);
                }
            }
        }

        /// <summary>
        /// Pick-list collections are replaced as a whole when their lookup returns, so bindings
        /// update through the setter's notification.
        /// </summary>
        public ObservableCollection<ConsultantListDTO> Consultants
        {
            get { return _consultants; }
            set 
            {
                if(_consultants != value)
                {
                    _consultants = value;
                    RaisePropertyChanged(() => Consultants);
                }
            }
        }

        public ObservableCollection<ProcedureListDTO> Procedures
        {
            get { return _procedures; }
            set 
            { 
                if (_procedures != value)
                {
                    _procedures = value;
                    RaisePropertyChanged(() => Procedures);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> Hospitals
        {
            get { return _hospitals; }
            set 
            { 
                if (_hospitals != value)
                {
                    _hospitals = value;
                    RaisePropertyChanged(() => Hospitals);
                }
            }
        }

        public ICommand DuplicateCommand
        {
            get { return _duplicateCommand; }
        }

        /// <summary>
        /// Entry point of the duplicate command. It stops on invalid input, saves straight away
        /// when the procedure is unchanged, and otherwise defers to the server-side cluster check.
        /// </summary>
        private void Duplicate()
        {
            if (IsValid == false)
            {
                // Validation is run again here only to collect the messages. With two failures the
                // text is the header, a blank line, then each message on its own line.
                ValidationResult validationResult = Validate();
                string errorString = "Duplication request failed validation for the following reason(s):" + Environment.NewLine + Environment.NewLine;
                foreach (ValidationFailure failure in validationResult.Errors)
                {
                    errorString += failure.ErrorMessage;
                    errorString += Environment.NewLine;
                }
                RaiseNotificationRequest("Error", errorString, () => { }); return;
            }

            // if procedure not changed, just continue
            if (Model.ProcedureId == Model.SourceProcedureId)
            {
                Save();
                return;
            }

            // Save is not called here; every branch of CheckProcedureChange calls it from a
            // callback, so saving waits for the server reply and any dialog.
            CheckProcedureChange();
        }

        private void CheckProcedureChange()
        {
            // Looks the new procedure up by id and decides from the first result's assigned extras
            // count whether clusters must be chosen after duplicating.
            DataService.DispatchRequest<SearchProcedureRequest, ProcedureSearchResponse>(new SearchProcedureRequest { EntityFilter = new ProcedureFilterDTO { ProcedureId= Model.ProcedureId } }, response =>
            {
                if (response.Entities[0].AssignedProcedureExtrasCount == 0)
                {
                    Save();
                }
                else
                {
                    // The user is offered the choice to open the new preference only if they came
                    // from somewhere other than the manage-packs screen and may view the
                    // preference tab.
                    if (_fromFunction != "CPManagePacks" && base.AuthorizationService.HasPermission(PermissionEnum.ASViewConsPrefDetailsPreferenceTab))
                    {
                        string text = string.Format("New procedure has clusters.{0}{0}These will need selecting once duplicated.{0}{0}Do you want to view the new consultant preference once created?", Environment.NewLine);
                        RaiseConfirmInteractionRequest("Cluster Selection", text, "Show", "Don't Show", delegate (bool c)
                        {
                            // The confirm result is stored before saving so OnSaved can act on it.
                            _showNewCP = c;
                            Save();
                        });
                    }
                    else
                    {
                        string text = string.Format("New procedure has clusters.{0}{0}These will need selecting once duplicated.", Environment.NewLine);
                        RaiseNotificationRequest("Cluster Selection", text, () =>
                        {
                            // In this branch the new preference is never opened, even after the
                            // user acknowledges the message.
                            _showNewCP = false;
                            Save();
                        });
                    }
                }
            });
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// Asks for confirmation only when any of the three ids differs from its source value; if
        /// nothing changed it goes back at once.
        /// </summary>
        private void Cancel()
        {
            if (Model.HospitalId != Model.SourceHospitalId || Model.ConsultantId != Model.SourceConsultantId || Model.ProcedureId != Model.SourceProcedureId)
            {
                string message = "Are you sure you want to cancel.  This new combination will not be applied";
                RaiseConfirmInteractionRequest("Cancel", message, delegate (bool c)
                {
                    // Declining the confirmation leaves the user on the view with their edits
                    // intact.
                    if (c)
                        GoBack();
                });
            }
            else
            {
                GoBack();
            }
        }

        #endregion

        /// <summary>
        /// Starts from a fresh model. The chained assignments store each id both as the source
        /// value and as the editable value, so Cancel and Duplicate see no change until the user
        /// edits.
        /// </summary>
        private void CreateModel(ConsultantPreferenceFullDTO dto)
        {
            CreateDefaultModel();

            Model.SourceHospitalId = HospitalId = dto.Hospital.Id;
            Model.SourceConsultantId = ConsultantId = dto.Consultant.Id;
            Model.SourceProcedureId = ProcedureId = dto.Procedure.Id;

            Model.SourceConsultantPreferenceId = dto.Id;
            // The empty property name asks bindings to refresh every property after the model was
            // replaced.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// On failure or a null entity list, Consultants keeps its previous value. On success,
        /// names are sorted by last name, then first name.
        /// </summary>
        private void LoadConsultants(ConsultantListResponse response)
        {
            if (response.IsSuccess && response.Entities != null)
            {
                Consultants = new ObservableCollection<ConsultantListDTO>(response.Entities.OrderBy(x => x.LastName).ThenBy(x => x.FirstName));
            }
        }

        private void LoadProcedures(ProcedureListResponse response)
        {
            if (response.IsSuccess && response.Entities != null)
            {
                // Procedures keep the order the server returned them in.
                Procedures = new ObservableCollection<ProcedureListDTO>(response.Entities);
            }
        }

        /// <summary>
        /// The cluster choice is reset and the calling screen recorded on every navigation, before
        /// the base class handles the rest of the navigation.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _showNewCP = false;
            _fromFunction = base.GetValueFromContext("FromFunction");
            
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// In the adding path the source preference comes from the region context, so no request to
        /// the server is made.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            Title = "Duplicate Consultant Preference";
            ConsultantPreferenceFullDTO consultantPreferenceFull = base.GetDataFromRegionContext<ConsultantPreferenceFullDTO>();
            CreateModel(consultantPreferenceFull);
        }

        protected override void CreateDefaultModel()
        {
            Model = new ConsultantPreferenceDuplicateDTO();
        }

        /// <summary>
        /// In the editing path the source preference is fetched by id. The callback runs only after
        /// the model has been built from the response.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Duplicate Consultant Preference";

            DataService.DispatchRequest<GetConsultantPreferenceRequest, ConsultantPreferenceResponse>(new GetConsultantPreferenceRequest { EntityId = id },
                                                                                                        response =>
                                                                                                        {
                                                                                                            CreateModel(response.Entity);
                                                                                                            callback();
                                                                                                        });
        }

        /// <summary>
        /// The three lookups are dispatched independently and may complete in any order; each
        /// callback fills only its own collection.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            DataService.DispatchRequest<GetAllConsultantRequest, ConsultantListResponse>(new GetAllConsultantRequest(),
                response => LoadConsultants(response));

            DataService.DispatchRequest<GetAllProcedureRequest, ProcedureListResponse>(new GetAllProcedureRequest(),
                response => LoadProcedures(response));

            // Hospitals are ordered by description; inactive ones are left out.
            _lookupsDataService.GetAllHospitals(list => Hospitals = new ObservableCollection<ForeignKeyItem>(list.OrderBy(t => t.Description)),
                                                   false);
        }

        /// <summary>
        /// The permission tied to saving a duplicate rather than a plain preference edit.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ASDuplicateConPref;
        }

        /// <summary>
        /// Sends the whole model as the duplicate request and hands the returned entity, not the
        /// local model, to the saved callback.
        /// </summary>
        protected override void DispatchSaveRequest(Action<ConsultantPreferenceDuplicateDTO> onSaved)
        {
            DataService.DispatchRequest<SaveConsultantPreferenceDuplicateRequest, ConsultantPreferenceDuplicateResponse>(new SaveConsultantPreferenceDuplicateRequest { Entity = Model },
                                                                                  response =>
                                                                                  {
                                                                                      onSaved(response.Entity);
                                                                                  });
        }

        protected override void OnSaved(ConsultantPreferenceDuplicateDTO entity)
        {
            base.OnSaved(entity);

             // The returned entity's id is passed as the "id" query value so the manage-packs
             // popup opens the newly created preference.
             if (_showNewCP)
             {
                 var query = new UriQuery();
                 query.Add("id", entity.Id.ToString());

                 base.NavigateToView("PopupRegion", "ConsultantPreferencesManagePacksView", query, null);
             }
        }

        /// <summary>
        /// Runs only the Default rule set, with no property selector, so every rule in that set is
        /// checked against the model.
        /// </summary>
        protected override ValidationResult Validate()
        {
            return Validator.Validate(Model, selector: null, ruleSet: ValidationLevel.Default.ToString());
        }
    }
}
