/*
 * Lists patient records as search results and runs actions on the selected record: filter, cancel,
 * edit, sign off, add or edit its patient ID, and change its theatre. The guarded commands pair an
 * action with a CanX check, and each action re-checks that check and throws if it fails. Most
 * actions open a popup view with a query carrying the record id. Cancelling and signing off go
 * through dialogs and then send requests to DataService. While the view is active it listens for
 * four patient-related events and reruns the search on any of them. The theatre list loaded at
 * init and the mode read on navigation drive the theatre-related checks.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Theatre.Views;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation;
using System.Collections.Generic;
using System.Linq;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// Prism removes the view from its region when it is deactivated (KeepAlive false), and MEF
    /// builds a new instance for each import (NonShared), so no state carries over between
    /// openings.
    /// </summary>
    [Export(typeof(IPatientManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class PatientManagementViewModel :
        SearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>,
        IPatientManagementViewModel
    {
        /// <summary>
        /// Used only in InitViewData, to load the theatre list.
        /// </summary>
        ILookupsDataService _lookupDataService;

        /// <summary>
        /// Stays null until the GetAllTheatres callback runs. A null list counts the same as having
        /// one theatre or none, so no theatre choice is offered.
        /// </summary>
        private IEnumerable<ForeignKeyItem> _theatreList;

        [ImportingConstructor]
        public PatientManagementViewModel(
            ITheatrePatientMainViewModel theatrePatientMainViewModel,
            ISettingsService settingsService,
            ILookupsDataService lookupDataService)
        {
            _filterCommand = new DelegateCommand(FilterItem);
            // Each guarded command is re-queried through RaiseCanExecuteChanged in
            // OnSelectedResultChanged, because every guard depends on SelectedResult.
            _removeCommand = new DelegateCommand(Remove, CanRemove);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            // A double click has no CanExecute guard, so the CanEdit check here ignores a click on
            // an empty selection or without write permission.
            _doubleClickCommand = new DelegateCommand(() => { if (CanEdit()) Edit(); });
            _signOffCommand = new DelegateCommand(SignOff, CanSignOff);
            _addPatientIdCommand = new DelegateCommand(AddPatientId, CanAddPatientId);
            _editPatientIdCommand = new DelegateCommand(EditPatientId, CanEditPatientId);
            _editTheatreCommand = new DelegateCommand(EditTheatre, CanEditTheatre);
            _settingsService = settingsService;
            _lookupDataService = lookupDataService;
        }

        public ICommand FilterCommand => _filterCommand;

        private readonly DelegateCommand _filterCommand;

        public ICommand RemoveCommand => _removeCommand;

        private readonly DelegateCommand _removeCommand;

        public ICommand EditCommand => _editCommand;

        private readonly DelegateCommand _editCommand;

        public ICommand SignOffCommand => _signOffCommand;

        private readonly DelegateCommand _signOffCommand;

        public ICommand AddPatientIdCommand => _addPatientIdCommand;

        private readonly DelegateCommand _addPatientIdCommand;

        public ICommand EditPatientIdCommand => _editPatientIdCommand;

        private readonly DelegateCommand _editPatientIdCommand;

        public ICommand EditTheatreCommand => _editTheatreCommand;

        private readonly DelegateCommand _editTheatreCommand;

        public ICommand DoubleClickCommand => _doubleClickCommand;

        private DelegateCommand _doubleClickCommand;

        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Refreshed from the DefaultTheatreOpenOnRunner setting on each navigation. When true,
        /// sign-off requires a theatre and theatre editing can be enabled.
        /// </summary>
        private bool _isNormalMode;

        private const string PopupRegion = RegionNames.PopupRegion;

        /// <summary>
        /// The name a view is exported under: its class name.
        /// </summary>
        private static string NameOf<TView>()
        {
            return typeof(TView).Name;
        }

        private void FilterItem()
        {
            // Opens the filter popup and passes the current Filter object as the last argument.
            // There is no query, because the filter does not depend on a selected record.
            NavigateToView(
                PopupRegion,
                NameOf<PatientManagementFilterView>(),
                null,
                Filter);
        }

        private bool CanRemove()
        {
            return SelectedResult != null
                && AuthorizationService.HasPermission(PermissionEnum.CanRemoveTheatreRecord);
        }

        /// <summary>
        /// Cancelling takes three steps, each run only if the previous one was confirmed: prompt
        /// for a reason of at most 50 characters, ask for confirmation, then send the remove
        /// request.
        /// </summary>
        private void Remove()
        {
            if (!CanRemove())
                throw new System.InvalidOperationException();



            RaiseQuickTextRequest("Enter Reason", new QuickTextDTO()
            {
                
                UserPrompt = "Please enter the reason for cancelling the Patient Record",
                MaxQuickTextLength = 50,
                QuickText = string.Empty
            },
            (confirmed, content) =>
            {
                if (confirmed)
                {
                    RaiseConfirmInteractionRequest("Cancel Record", "Are you sure you wish to cancel the record?", c =>
                    {
                        if (c)
                        {

                            // The reason typed at the prompt becomes the DeactivationReason. The
                            // record is identified by the selected result's Id.
                            DataService.DispatchRequest<RemovePatientRecordRequest, EmptyResponse>(
                                new RemovePatientRecordRequest()
                                {
                                    EntityId = SelectedResult.Id,
                                    DeactivationReason = content.QuickText
                            }, response =>
                            {
                                if (response.IsSuccess)
                                {
                                    // A null PatientTheatreDTO is published only to signal a
                                    // change. This view subscribes to that event while active, so
                                    // the publish reruns its search and the cancelled record drops
                                    // out of the list.
                                    EventAggregator.GetEvent<CompositePresentationEvent<PatientTheatreDTO>>().Publish(null);
                                }
                            });
                        }
                    });
                }
            });

            
        }

        private bool CanEdit()
        {
            return SelectedResult != null
                && AuthorizationService.HasPermission(PermissionEnum.CanWriteTheatreRecord);
        }

        /// <summary>
        /// Opens the full record popup. The TheatreEdit flag tells that view whether a theatre
        /// choice exists.
        /// </summary>
        private void Edit()
        {
            if (!CanEdit())
                throw new System.InvalidOperationException();

            bool theatreEdit = false;
            // TheatreEdit is true only when more than one theatre is loaded. With a single
            // theatre, or before the list arrives, the query carries "False".
            if (_theatreList!= null && _theatreList.Count() > 1)
            {
                theatreEdit = true;
            }

            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("TheatreEdit", theatreEdit.ToString());

            NavigateToView(
                PopupRegion,
                NameOf<TheatrePatientMainView>(),
                query,
                null);
        }

        private bool CanSignOff()
        {
            return SelectedResult != null
                && AuthorizationService.HasPermission(PermissionEnum.CanSignOffTheatreRecord);
        }

        private void SignOff()
        {
            if (!CanSignOff())
                throw new System.InvalidOperationException();

            // The confirmation dialog is shown only after validation passes. Otherwise the user
            // sees the notification from ValidateSignOff instead.
            if (ValidateSignOff())
            {
                RaiseConfirmInteractionRequest("Sign Off", "Are you sure you wish to sign off the record?",
                    c =>
                    {
                        if (c)
                        {
                            SaveSignOff();
                        }
                    });
            }
        }

        /// <summary>
        /// Adds up bit values for each missing piece: 1 for no patient reference, 2 for no items of
        /// any kind, and 4 for no theatre in normal mode. The sum picks one of eight messages. For
        /// example, a blank PatientRef plus an empty TheatreId in normal mode gives 1 + 4 = 5,
        /// which is "Patient Reference and Theatre Reference Missing".
        /// </summary>
        private bool ValidateSignOff()
        {
            int validationCount = 0;
            string validationMessageTitle = "";
            string validationMessageDescription = "";
            if (string.IsNullOrWhiteSpace(SelectedResult.PatientRef))
            {
                validationCount++;
            }

            // All three counts must be zero to count as missing. A record with only stock items,
            // for example, passes this check.
            if (SelectedResult.CountItems == 0 && SelectedResult.CountProducts == 0 && SelectedResult.CountStockItems == 0)
            {
                validationCount = validationCount + 2;
            }

            // Outside normal mode the 4 bit is never added, so the sum stays between 0 and 3.
            if (_isNormalMode)
            {
                if (SelectedResult.TheatreId == Guid.Empty)
                {
                    validationCount = validationCount + 4;
                }
            }

            switch (validationCount)
            {
                case 0:
                    break;
                case 1:
                    validationMessageTitle = "Patient Reference Missing";
                    validationMessageDescription = "This record cannot be signed off until a Patient ID has been associated with it";
                    break;
                case 2:
                    validationMessageTitle = "Record Items Missing";
                    validationMessageDescription = "This record does not have any items associated with it";
                    break;
                case 3:
                    validationMessageTitle = "Patient Reference and Record Items Missing";
                    validationMessageDescription = "This record cannot be signed off until a Patient ID and Items have been associated with it";
                    break;
                case 4:
                    validationMessageTitle = "Theatre Reference Missing";
                    validationMessageDescription = "This record cannot be signed off until a Theatre has been associated with it";
                    break;
                case 5:
                    validationMessageTitle = "Patient Reference and Theatre Reference Missing";
                    validationMessageDescription = "This record cannot be signed off until a Patient ID and Theatre have been associated with it";
                    break;
                case 6:
                    validationMessageTitle = "Theatre Reference and Record Items Missing";
                    validationMessageDescription = "This record cannot be signed off until a Theatre and Items have been associated with it";
                    break;
                case 7:
                    validationMessageTitle = "Patient Reference, Theatre Reference and Record Items Missing";
                    validationMessageDescription = "This record cannot be signed off until a Patient ID, Theatre and Items have been associated with it";
                    break;
            }


            // Any nonzero sum shows its matching message and blocks sign-off.
            if (validationCount > 0)
            {
                RaiseNotificationRequest(validationMessageTitle, validationMessageDescription);
                return false;
            }

            return true;
        }

        private void SaveSignOff()
        {
            SignOffPatientRecord(SelectedResult, true, true);
        }

        /// <summary>
        /// Fetches the full record, sets its SignOffRecord flag and sends it back through
        /// UpdateSingleRecord. If the fetch returns no entity, the sign-off stops without any
        /// message.
        /// </summary>
        private void SignOffPatientRecord(PatientRecordHeaderDTO record, bool refresh, bool singleRecord)
        {
            DataService.DispatchRequest<GetPatientRecordRequest, PatientRecordResponse>(
                    new GetPatientRecordRequest()
                    {
                        EntityId = record.Id
                    }, response =>
                    {
                        if (response.Entity == null)
                            return;
                        response.Entity.SignOffRecord = true;
                        UpdateSingleRecord(response.Entity, refresh, singleRecord);
                    });
        }

        private void UpdateSingleRecord(PatientRecordFullDTO patientRecord, bool RefreshView, bool singleRecord)
        {
            // The sign-off request carries the whole fetched record with the flag set. When
            // RefreshView is true, the search reruns once the response arrives.
            DataService.DispatchRequest<SignOffPatientRecordRequest, PatientRecordResponse>(
            new SignOffPatientRecordRequest()
            {
                Entity = patientRecord
            }, response =>
            {
                if (RefreshView)
                {
                    RefreshSearch();
                }
            });
        }

        private bool CanAddPatientId()
        {
            // Adding a patient ID is offered only while PatientRef is blank. Editing needs a
            // non-blank PatientRef, so at most one of the two commands is enabled for a given
            // record.
            return SelectedResult != null
                && string.IsNullOrWhiteSpace(SelectedResult.PatientRef)
                && AuthorizationService.HasPermission(PermissionEnum.CanWritePatientId);
        }

        private void AddPatientId()
        {
            if (!CanAddPatientId())
                throw new System.InvalidOperationException();

            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            // Both patient ID commands open the same view. The IsEditing value, "Add" or "Edit",
            // is the only difference in the query they send.
            query.Add("IsEditing", "Add");

            NavigateToView(
                PopupRegion,
                NameOf<PatientIdAddEditView>(),
                query,
                null);
        }


        private bool CanEditPatientId()
        {
            return SelectedResult != null
                && !string.IsNullOrWhiteSpace(SelectedResult.PatientRef)
                && AuthorizationService.HasPermission(PermissionEnum.CanEditPatientId);
        }

        private void EditPatientId()
        {
            if (!CanEditPatientId())
                throw new System.InvalidOperationException();

            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("IsEditing", "Edit");

            NavigateToView(
                PopupRegion,
                NameOf<PatientIdAddEditView>(),
                query,
                null);
        }

        private bool CanEditTheatre()
        {
            // Theatre editing needs a selection, normal mode, more than one loaded theatre and
            // write permission on theatres.
            return SelectedResult != null
                && _isNormalMode
                && _theatreList != null
                && _theatreList.Count() > 1
                && AuthorizationService.HasPermission(PermissionEnum.CanWriteTheatre);
        }

        private void EditTheatre()
        {
            if (!CanEditTheatre())
                throw new System.InvalidOperationException();

            var query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            // The current TheatreId goes along with the record id, and the loaded theatre list is
            // passed as the last argument so the selection view can show the choices.
            query.Add("TheatreId", SelectedResult.TheatreId.ToString());


            NavigateToView(
                PopupRegion,
                NameOf<TheatreSelectionAddEditView>(),
                query,
                _theatreList);
        }

        private void RefreshSearch()
        {
            Search();
        }
        private void BackgroundScanRequest()
        {
            // Sends an operator scan request marked as a background scan for the default site
            // location. On success, the scanned operator from the response is handed to
            // AuthorizationService.
            DataService.DispatchRequest<Common.Requests.Core.AttemptTheatreOperatorScanRequest, AttemptOperatorScanResponse>(
                new Common.Requests.Core.AttemptTheatreOperatorScanRequest()
                {
                    Credentials = new Common.TransferObjects.Core.OperatorScanCredentialsDTO()
                    {
                        SiteLocationId = AuthorizationService.DefaultSiteLocationId
                    },
                    BackgroundScan = true
                }, response =>
               {
                   if (response.IsSuccess)
                   {
                           AuthorizationService.OnTheatreOperatorScanned(response.Entity);
                   }
               });
        }


        public override string Title
        {
            get { return "Manage Unsigned Records" + " For All Theatres"; }
        }

        /// <summary>
        /// The double-click command is not re-raised here because it has no CanExecute check. It
        /// calls CanEdit itself when invoked.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _removeCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            _signOffCommand.RaiseCanExecuteChanged();
            _addPatientIdCommand.RaiseCanExecuteChanged();
            _editPatientIdCommand.RaiseCanExecuteChanged();
            _editTheatreCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<PatientRecordHeaderDTO>> callback)
        {
            // Each search sends the current Filter, and the response is passed straight to the
            // base class callback.
            DataService.DispatchRequest<SearchPatientRecordRequest, SearchPatientRecordResponse>(new SearchPatientRecordRequest()
            {
                EntityFilter = Filter
            },
            response =>
            {
                callback(response);
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // Read through the SettingService property cast to ISettingsReader, before the base
            // navigation handling runs.
            _isNormalMode = ((ISettingsReader)SettingService).GetBooleanSetting(SettingEnum.DefaultTheatreOpenOnRunner);
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The theatre list loads asynchronously and is stored sorted by Description.
            _lookupDataService.GetAllTheatres(
                   list =>
                   {
                       _theatreList = list.OrderBy(x => x.Description).ToList();
                   }, false);
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // CanEditTheatre also depends on _theatreList and _isNormalMode, which change without
            // any change of selection. Re-raising it when the view gets focus lets the button pick
            // up a theatre list that arrived after the last selection change.
            _editTheatreCommand.RaiseCanExecuteChanged();
        }


        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // All four subscriptions go to OnPatientItemChanged overloads that ignore their
            // payload and rerun the search. A change made in any child popup therefore refreshes
            // this list.
            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemDTO>>().Subscribe(OnPatientItemChanged);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Subscribe(OnPatientItemChanged);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientTheatreDTO>>().Subscribe(OnPatientItemChanged);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemNoteDTO>>().Subscribe(OnPatientItemChanged);
 
            // Turns the session user controls off while this view is active. OnViewDeactivated
            // turns them back on.
            EventAggregator.GetEvent<Client.Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.ControlsOff);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<Client.Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.ControlsOn);
            // The null PatientIdDTO is published while this view's own subscription to it is still
            // in place, so the publish also reaches its handler here.
            EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Publish(null);
            base.OnViewDeactivated();

            // Unsubscribing mirrors the four subscriptions made in OnViewActivated, so a
            // deactivated view no longer reruns its search on these events.
            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemDTO>>().Unsubscribe(OnPatientItemChanged);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Unsubscribe(OnPatientItemChanged);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientTheatreDTO>>().Unsubscribe(OnPatientItemChanged);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemNoteDTO>>().Unsubscribe(OnPatientItemChanged);
        }

        private void RefreshPatientItems()
        {
            Search();
        }

        /// <summary>
        /// There is one overload per event type so that each Subscribe call gets a matching Action.
        /// Every overload just reruns the search.
        /// </summary>
        private void OnPatientItemChanged(PatientItemDTO patientItem)
        {
            RefreshPatientItems();
        }

        private void OnPatientItemChanged(PatientIdDTO patientItem)
        {
            RefreshPatientItems();
        }

        private void OnPatientItemChanged(PatientTheatreDTO patientItem)
        {
            RefreshPatientItems();
        }

        private void OnPatientItemChanged(PatientItemNoteDTO patientItem)
        {
            RefreshPatientItems();
        }

    }
}
