/*
 * Edits the SLA settings held on the workstation record of the machine this client runs on. For
 * both adding and editing, it fetches the workstation by System.Environment.MachineName, stores
 * the returned entity as Model and fills defaults, so both paths end with the server's record as
 * Model. The four SLA numbers pass straight through to nullable Model fields, while the timeline
 * is kept in two fields as days and hours and turned back into total hours only in Save. Saving
 * stamps the machine name and active flag, dispatches SaveWorkstationRequest and publishes a
 * workstation event.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WorkstationManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    [Export(typeof(IWorkstationSLAAddEditViewModel))]
    public class WorkstationSLAAddEditViewModel : AddEditRecordViewModel<WorkstationFullDTO>, IWorkstationSLAAddEditViewModel
    {
        #region Fields

        private readonly IWorkstationManagementDataService _workstationManagementDataService;
        /// <summary>
        /// Read once when the view model is built; it names the workstation for lookups and is
        /// written into the model on save.
        /// </summary>
        private string _machineName = System.Environment.MachineName;
        /// <summary>
        /// Timeline split kept outside Model; SetDefaultValues fills these from SLATimeline and
        /// Save folds them back.
        /// </summary>
        private int _timelineHours;
        private int _timelineDays;

        #endregion
        #region Constructors
        [ImportingConstructor]
        public WorkstationSLAAddEditViewModel(IWorkstationManagementDataService workstationManagementDataService)
        {
            _workstationManagementDataService = workstationManagementDataService;
        }
        #endregion
        #region IWorkstationSLAAddEditViewModel Members

        public string MachineName
        {
            get
            {
                return _machineName;
            }
            set
            {
                _machineName = System.Environment.MachineName;
            }
        }

        /// <summary>
        /// A null SLADisplay reads as 0; the setter compares against the nullable value, so writing
        /// 0 over null still stores 0 and raises the change. The three SLA properties below follow
        /// the same pattern.
        /// </summary>
        public int SLADisplay
        {
            get 
            {
                if (Model.SLADisplay.HasValue)
                    return Model.SLADisplay.Value;
                else
                    return 0;
            }
            set
            {
                if (Model.SLADisplay != value)
                {
                    Model.SLADisplay = value;
                    RaisePropertyChanged(() => this.SLADisplay);
                }
            }
        }

        public int SLAJeopardy
        {
            get
            {
                if (Model.SLAJeopardy.HasValue)
                    return Model.SLAJeopardy.Value;
                else
                    return 0;
            }
            set
            {
                if (Model.SLAJeopardy != value)
                {
                    Model.SLAJeopardy = value;
                    RaisePropertyChanged(() => this.SLAJeopardy);
                }
            }
        }

        public int SLAPeriod
        {
            get 
            {
                if (Model.SLAPeriod.HasValue)
                    return Model.SLAPeriod.Value;
                else
                    return 0;
            }
            set
            {
                if (Model.SLAPeriod != value)
                {
                    Model.SLAPeriod = value;
                    RaisePropertyChanged(() => this.SLAPeriod);
                }
            }
        }

        public int SLATarget
        {
            get 
            {
                if (Model.SLATarget.HasValue)
                    return Model.SLATarget.Value;
                else
                    return 0;
            }
            set
            {
                if (Model.SLATarget != value)
                {
                    Model.SLATarget = value;
                    RaisePropertyChanged(() => this.SLATarget);
                }
            }
        }

        /// <summary>
        /// Setting days or hours does not touch Model; the change reaches SLATimeline only when
        /// Save runs.
        /// </summary>
        public int SLATimelineDays
        {
            get { return _timelineDays; }
            set
            {
                if (_timelineDays != value)
                {
                    _timelineDays = value;
                    RaisePropertyChanged(() => this.SLATimelineDays);
                }
            }
        }

        public int SLATimelineHours
        {
            get { return _timelineHours; }
            set
            {
                if (_timelineHours != value)
                {
                    _timelineHours = value;
                    RaisePropertyChanged(() => this.SLATimelineHours);
                }
            }
        }


        #endregion

        /// <summary>
        /// Runs after each fetch; with no Model it does nothing, otherwise it replaces null SLA
        /// numbers with 0 and splits SLATimeline into days and hours.
        /// </summary>
        private void SetDefaultValues()
        {
            if (Model == null) return;
            if (!Model.SLADisplay.HasValue)
                Model.SLADisplay = 0;

            if (!Model.SLAJeopardy.HasValue)
                Model.SLAJeopardy = 0;

            if (!Model.SLAPeriod.HasValue)
                Model.SLAPeriod = 0;

            if (!Model.SLATarget.HasValue)
                Model.SLATarget = 0;

            if (Model.SLATimeline.HasValue==true)
            {
                // Integer division and remainder split total hours, e.g. 50 gives 2 days and 2
                // hours; a null timeline sets both to 0.
                _timelineDays = Model.SLATimeline.Value / 24;
                _timelineHours = Model.SLATimeline.Value % 24;
            }
            else
            {
                _timelineDays = 0;
                _timelineHours = 0;
            }

            // The backing fields were written directly, bypassing the setters, so change
            // notifications are raised here to update bindings.
            RaisePropertyChanged(() => this.SLATimelineDays);
            RaisePropertyChanged(() => this.SLATimelineHours);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// After the base adding flow, Model is replaced by the record returned for this machine
        /// name; until the reply arrives the earlier Model stays.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "SLA Module Settings";
            var request = new GetWorkstationByNameRequest() 
            {
                WorkstationName = this._machineName
            };
            DataService.DispatchRequest(request, (WorkstationResponse response) =>
            {
                Model = response.Entity;
                SetDefaultValues();
            });
        }

        /// <summary>
        /// Defaults include a 12-hour timeline, which the split in SetDefaultValues would show as 0
        /// days and 12 hours.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new WorkstationFullDTO()
            {
                WorkstationName = System.Environment.MachineName,
                IsActive = true,
                SLADisplay = 0,
                SLAJeopardy = 0,
                SLAPeriod = 0,
                SLATarget = 0,
                SLATimeline = 12,
            };
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// The lookup uses the machine name rather than id, and callback runs only once Model and
        /// defaults are set, so the base continues with loaded data.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "SLA Module Settings";
            var request = new GetWorkstationByNameRequest()
            {
                WorkstationName = this._machineName
            };
            DataService.DispatchRequest(request, (WorkstationResponse response) =>
            {
                Model = response.Entity;
                SetDefaultValues();
                callback.Invoke();
            });

        }

        /// <summary>
        /// Saving requires the EditSLA permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.EditSLA;
        }

        /// <summary>
        /// Before the base save, the name and active flag are set and the timeline recombined, e.g.
        /// 1 day and 6 hours stores 30.
        /// </summary>
        public override void Save()
        {
            Model.WorkstationName = this._machineName;
            Model.IsActive = true;
            Model.SLATimeline = _timelineDays * 24 + _timelineHours;

            base.Save();
        }

        protected override void DispatchSaveRequest(Action<WorkstationFullDTO> onSaved)
        {
            var request = new SaveWorkstationRequest()
            {
                Entity = Model
            };
            // onSaved receives the server's copy of the entity, then a CompositePresentationEvent
            // of WorkstationFullDTO is published with a null payload, so subscribers learn of a
            // save without receiving the entity.
            DataService.DispatchRequest<SaveWorkstationRequest, WorkstationResponse>(request, response =>
            {
                onSaved.Invoke(response.Entity);
                EventAggregator.GetEvent<CompositePresentationEvent<WorkstationFullDTO>>().Publish(null);
            });
        }
    }

}
