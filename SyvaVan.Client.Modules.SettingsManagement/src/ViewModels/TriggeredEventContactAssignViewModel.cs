/*
 * Drives the screen that assigns a contact to a triggered event type, optionally narrowed to a
 * site location or a transfer point, over a TriggeredEventFullDTO model. InitViewData loads four
 * lookup lists through ILookupsDataService. Event types are fetched directly, and the other three
 * are registered as async init actions. Each loader sorts its items by Description and replaces
 * its collection. Changing EventTypeId calls CheckRestrictions, which finds the chosen type in
 * EventTypeList and republishes the two restriction flags. Editing loads the record by id, adding
 * creates an active default, and saving sends the model and passes back the server's entity.
 */
using FluentValidation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof (ITriggeredEventContactAssignViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TriggeredEventContactAssignViewModel : AddEditRecordViewModel<TriggeredEventFullDTO>,
        ITriggeredEventContactAssignViewModel
    {
        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Both restriction flags are written only by CheckRestrictions. Their properties have no
        /// setter, so their change notifications are raised by hand there.
        /// </summary>
        private bool _restrictBySiteLocation;
        private bool _restrictByTransferPoint;
        private ObservableCollection<ForeignKeyItem> _contactNameList;
        private ObservableCollection<TriggeredEventTypeDTO> _eventTypeList;
        private ObservableCollection<ForeignKeyItem> _siteLocationList;
        private ObservableCollection<ForeignKeyItem> _transferPointList;

        [ImportingConstructor]
        public TriggeredEventContactAssignViewModel(ILookupsDataService lookupsDataService)
        {
            _lookupsDataService = lookupsDataService;
            Validator = new TriggeredEventValidator();
        }

        public bool IsRestictBySiteLocation => _restrictBySiteLocation;

        public bool IsRestictByTransferPoint => _restrictByTransferPoint;


        public Guid ContactId
        {
            get => Model.ContactId;
            set
            {
                if (Model.ContactId != value)
                {
                    Model.ContactId = value;
                    RaisePropertyChanged(() => ContactId);
                }
            }
        }

        public Guid EventTypeId
        {
            get => Model.EventTypeId;
            set
            {
                if (Model.EventTypeId != value)
                {
                    Model.EventTypeId = value;
                    RaisePropertyChanged(() => EventTypeId);
                    // The restrictions are recomputed after the new id is stored so that
                    // CheckRestrictions looks up the newly selected type.
                    CheckRestrictions();
                }
            }
        }

        public Guid? SiteLocationId
        {
            get => Model.SiteLocationId;
            set
            {
                if (Model.SiteLocationId != value)
                {
                    Model.SiteLocationId = value;
                    RaisePropertyChanged(() => SiteLocationId);
                }
            }
        }

        public Guid? TransferPointId
        {
            get => Model.TransferPointId;
            set
            {
                if (Model.TransferPointId != value)
                {
                    Model.TransferPointId = value;
                    RaisePropertyChanged(() => TransferPointId);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> ContactNameList
        {
            get => _contactNameList;
            set
            {
                if (_contactNameList != value)
                {
                    _contactNameList = value;
                    RaisePropertyChanged(() => ContactNameList);
                }
            }
        }

        public ObservableCollection<TriggeredEventTypeDTO> EventTypeList
        {
            get => _eventTypeList;
            set
            {
                if (_eventTypeList != value)
                {
                    _eventTypeList = value;
                    RaisePropertyChanged(() => EventTypeList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SiteLocationList
        {
            get => _siteLocationList;
            set
            {
                if (_siteLocationList != value)
                {
                    _siteLocationList = value;
                    RaisePropertyChanged(() => SiteLocationList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> TransferPointList
        {
            get => _transferPointList;
            set
            {
                if (_transferPointList != value)
                {
                    _transferPointList = value;
                    RaisePropertyChanged(() => TransferPointList);
                }
            }
        }


        /// <summary>
        /// Both flags are cleared first, so a null EventTypeList or an id not found in it leaves
        /// both false. Example: a type with both RestrictByTransferPoint and RestrictBySiteLocation
        /// true, in a setup where IsMultiSite is false, gives transfer point true and site location
        /// false.
        /// </summary>
        private void CheckRestrictions()
        {
            _restrictBySiteLocation = false;
            _restrictByTransferPoint = false;

            if (EventTypeList != null)
            {
                TriggeredEventTypeDTO item = EventTypeList.FirstOrDefault(x => x.Id == EventTypeId);
                if (item != null)
                {
                    _restrictByTransferPoint = item.RestrictByTransferPoint;

                    // The site location restriction is taken from the event type only when
                    // IsMultiSite is true; otherwise it stays false.
                    if (AuthorizationService.IsMultiSite)
                        _restrictBySiteLocation = item.RestrictBySiteLocation;
                }
            }

            // Both notifications are raised every time, even when neither flag changed.
            RaisePropertyChanged(() => IsRestictByTransferPoint);
            RaisePropertyChanged(() => IsRestictBySiteLocation);
        }


        /* View Life Cycle Methods */

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Triggered Event Contact";
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Event types are requested directly rather than registered through AddAsyncInitAction
            // like the other three lists, and LoadEventTypes receives the result.
            _lookupsDataService.GetAllTriggeredEventTypes(LoadEventTypes, false);
            // Each AddAsyncInitAction pairs a fetch that takes a callback with the loader that
            // should receive its result.
            AddAsyncInitAction(callback => _lookupsDataService.GetAllProcessingSiteLocations(callback, false), LoadSiteLocations);
            AddAsyncInitAction(callback => _lookupsDataService.GetAllEmailContacts(callback, false), LoadContactNames);
            AddAsyncInitAction(callback => _lookupsDataService.GetAllTransferPoints(callback, false), LoadTransferPoints);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Triggered Event Contact";

            DataService.DispatchRequest<GetTriggeredEventRequest, TriggeredEventResponse>(
                new GetTriggeredEventRequest {EntityId = id},
                response =>
                {
                    // Model is replaced wholesale, so every property getter reads from the fetched
                    // entity from here on. The callback runs only after the assignment.
                    Model = response.Entity;
                    callback();
                });
        }

        protected override void CreateDefaultModel()
        {
            // New assignments start active, with every other field at its default.
            Model = new TriggeredEventFullDTO {IsActive = true};
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The same permission is required for adding and for editing.
            return PermissionEnum.CanAssignInvolvedDepartments;
        }

        protected override void DispatchSaveRequest(Action<TriggeredEventFullDTO> onSaved)
        {
            // onSaved receives the entity from the response rather than the local Model.
            DataService.DispatchRequest<SaveTriggeredEventRequest, TriggeredEventResponse>(
                new SaveTriggeredEventRequest {Entity = Model},
                response => { onSaved(response.Entity); });
        }

        /* List Data Helper Methods */

        private void LoadContactNames(IList<ForeignKeyItem> list)
        {
            // A new collection instance is built on each load, so the setter's reference check
            // always passes and the view is notified.
            ContactNameList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }

        private void LoadEventTypes(IList<TriggeredEventTypeDTO> list)
        {
            // ToList copies the incoming list, so the filtering below works on the copy and never
            // changes the caller's list.
            var filteredList = list.ToList();

            // Without the booking module licence, BookingEvent types are dropped before sorting,
            // so they never appear in the picklist.
            if (!AuthorizationService.IsBookingModuleLicenced)
                filteredList = filteredList.Where(e => e.EventType != TriggeredEventTypeEnum.BookingEvent).ToList();

            EventTypeList = new ObservableCollection<TriggeredEventTypeDTO>(filteredList.OrderBy(x => x.Description));
        }

        private void LoadSiteLocations(IList<ForeignKeyItem> list)
        {
            SiteLocationList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }

        private void LoadTransferPoints(IList<ForeignKeyItem> list)
        {
            TransferPointList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }
    }
}
