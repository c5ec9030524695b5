/*
 * Chooses the theatre for a patient theatre record and saves it. The theatre list comes from the
 * region context, either as ready ForeignKeyItems or as TheatreHeaderDTOs converted here;
 * InitViewData fetches it from ITheatreDataService when no list is held yet. Navigation values
 * supply the current TheatreId, which also decides IsCommentRequired. Saving needs a non-empty
 * TheatreId. A successful save goes back, publishes a null PatientTheatreDTO event and invalidates
 * "SiteSettingsClient"; when asked, it also opens TheatrePatientMainView in the popup region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Theatre.Services;
using SyvaVan.Client.Modules.Theatre.ViewModels;
using System.Linq.Expressions;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects.Theatre;


namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ITheatreSelectionAddEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatreSelectionAddEditViewModel : AddEditRecordViewModel<PatientTheatreDTO>, ITheatreSelectionAddEditViewModel
    {
        #region Private Fields

        private readonly ITheatreDataService _theatreDataService;
        /// <summary>
        /// Items offered for TheatreId; also counted after a save to decide whether the theatre can
        /// be edited in the next view.
        /// </summary>
        private IEnumerable<ForeignKeyItem> _theatreList;
        /// <summary>
        /// The "Navigate" navigation value; only "ToTheatrePatient" triggers the follow-up
        /// navigation after saving.
        /// </summary>
        private string _navigateValue;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public TheatreSelectionAddEditViewModel(ITheatreDataService theatreDataService)
        {
            _theatreDataService = theatreDataService;

            Validator = new TheatreSelectionValidator();
        }

        #endregion

        #region Public Properties

        public IEnumerable<ForeignKeyItem> TheatreList
        {
            get { return _theatreList; }
            set
            {
                if (_theatreList != value)
                {
                    _theatreList = value;
                    RaisePropertyChanged(() => TheatreList);
                }
            }
        }

        public Guid TheatreId
        {
            get { return Model.TheatreId; }
            set
            {
                if (Model.TheatreId != value)
                {
                    Model.TheatreId = value;
                    RaisePropertyChanged(() => TheatreId);
                }
            }
        }

        public string Comment
        {
            get { return Model.Comment; }
            set
            {
                if (Model.Comment != value)
                {
                    Model.Comment = value;
                    RaisePropertyChanged(() => Comment);
                }
            }
        }

        /// <summary>
        /// Read-only and not change-notified; set on the model in OnNavigatedToView.
        /// </summary>
        public bool IsCommentRequired
        {
            get { return Model.IsCommentRequired; }
        }

        #endregion

        #region Protected / Private Methods
        protected override void InitViewData()
        {
            base.InitViewData();

            // Fetches only when no theatre list is held yet; an existing non-empty list is kept.
            if (_theatreList == null || _theatreList.Count() < 1)
            {
                IEnumerable<TheatreHeaderDTO> headerList = new List<TheatreHeaderDTO>(); 
                _theatreDataService.GetTheatreListForWorkstation(list =>
                {
                    // Sorted by Name before conversion, so this list is alphabetical; the
                    // region-context path in OnNavigatedToView keeps the order it is given.
                    headerList = list.OrderBy(x => x.Name);

                    if (headerList != null)
                    {
                        var lstTheatreFKeys = new List<ForeignKeyItem>();
                        foreach (TheatreHeaderDTO theatreHeader in headerList)
                        {
                            lstTheatreFKeys.Add(theatreHeader.ToForeignKeyItem());
                        }
                        // Assigned through the property so PropertyChanged updates the bound list
                        // when the callback runs.
                        TheatreList = lstTheatreFKeys;
                    }

                });
            }

            // Clears the comment through the property, which writes to Model, so Model must
            // already exist here.
            Comment = null;
        }

        protected override void CreateDefaultModel()
        {
            Model = new PatientTheatreDTO();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _navigateValue = GetValueFromContext("Navigate");

            // The region context is tried first as ForeignKeyItems, then as TheatreHeaderDTOs,
            // which are converted one by one.
            TheatreList = GetDataFromRegionContext<IEnumerable<ForeignKeyItem>>();


            if (_theatreList == null)
            {
                var headerList = GetDataFromRegionContext<IEnumerable<TheatreHeaderDTO>>();

                if (headerList != null)
                {
                    var lstTheatreFKeys = new List<ForeignKeyItem>();
                    foreach (TheatreHeaderDTO theatreHeader in headerList)
                    {
                        lstTheatreFKeys.Add(theatreHeader.ToForeignKeyItem());
                    }
                    TheatreList = lstTheatreFKeys;
                }
            }

            base.OnNavigatedToView(navigationContext, callback);

            // Read after the base call, onto the Model present then. A non-empty id, meaning a
            // theatre was given, makes the comment required; Guid.Empty makes it optional.
            Model.TheatreId = GetIdFromString(GetValueFromContext("TheatreId"));

            if (Model.TheatreId != Guid.Empty)
            {
                Model.IsCommentRequired = true;
            }
            else
            {
                Model.IsCommentRequired = false;
            }

            IsErrorReportingDisabled = true;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Select Theatre";

            // Editing keeps the existing Model, so it must already exist; the save is marked as
            // not creating a patient record.
            Model.Id = id;
            Model.CreatePatientRecord = false;

            callback.Invoke();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            // Set after the base add handling so the flag lands on the model that handling leaves
            // in place.
            Model.CreatePatientRecord = true; 
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AddTheatreRecords;
        }

        /// <summary>
        /// Saving needs both the base checks and a chosen theatre; Guid.Empty counts as none.
        /// </summary>
        public override bool CanSave()
        {
            if (base.CanSave())
            {
                Guid theatreId = Model.TheatreId;
                if (Model.TheatreId != Guid.Empty)
                {
                    return true;
                }
            }
            return false;
        }


        protected override void DispatchSaveRequest(Action<PatientTheatreDTO> onSaved)
        {
            DataService.DispatchRequest<SavePatientTheatreRequest, SyvaVan.Common.Responses.Theatre.PatientTheatreResponse>(new SavePatientTheatreRequest { Entity = Model },
                response =>
                {
                    GoBack();

                    EventAggregator.GetEvent<CompositePresentationEvent<PatientTheatreDTO>>().Publish(null);

                    DataService.Invalidate("SiteSettingsClient");

                    // Only the "ToTheatrePatient" value opens the patient view; any other
                    // non-empty value does nothing more.
                    if (!string.IsNullOrEmpty(_navigateValue))
                    {
                        if (_navigateValue == "ToTheatrePatient")
                        {
                            bool TheatreTextBoxEnabled = false;
                            // TheatreEdit is true only when more than one theatre is on offer: 3
                            // theatres pass "True", 1 passes "False".
                            if (_theatreList.Count() > 1)
                            {
                                TheatreTextBoxEnabled = true;
                            }
                            else
                            {
                                TheatreTextBoxEnabled = false;
                            }

                            var query = new UriQuery();
                            // The saved entity's Id from the response identifies the record for
                            // TheatrePatientMainView.
                            query.Add("id", response.Entity.Id.ToString());
                            query.Add("TheatreEdit", TheatreTextBoxEnabled.ToString());

                            NavigateToView("PopupRegion", "TheatrePatientMainView", query, null);
                        }
                    }
                });
        }

        #endregion

    }
}
