/*
 * Lets a user add or edit one label setting. Navigation runs one of two paths: in add mode
 * CreateDefaultModel supplies an empty LabelSettingFullDTO, and in edit mode
 * OnNavigateToViewForEditing fetches the record by id through DataService. Each public property
 * reads and writes a field of Model and raises a change notification only when the value actually
 * differs. On save, DispatchSaveRequest sends the current Model and hands the entity returned by
 * the server to the onSaved continuation.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels {
    /// <summary>
    /// Represents the view model for adding and editing label settings.
    /// </summary>
    [Export(typeof(ILabelSettingEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LabelSettingEditViewModel : AddEditRecordViewModel<LabelSettingFullDTO>, ILabelSettingEditViewModel {

        [ImportingConstructor]
        public LabelSettingEditViewModel() : base() {
        }

        #region Public Properties

        /// <summary>
        /// Reads and writes Model directly, so Model must already be assigned before a binding
        /// reads this property.
        /// </summary>
        public string Name {
            get { return this.Model.Name; }
            set {
                if (this.Model.Name != value) {
                    this.Model.Name = value;
                    this.RaisePropertyChanged(() => this.Name);
                }
            }
        }

        /// <summary>
        /// Backs ReportTypeList; InitViewData fills it with every ReportTypeEnum value.
        /// </summary>
        private IEnumerable<ReportTypeEnum> _reportTypeList;

        public IEnumerable<ReportTypeEnum> ReportTypeList {
            get { return _reportTypeList; }
            set {
                if (_reportTypeList != value) {
                    _reportTypeList = value;
                    this.RaisePropertyChanged(() => this.ReportTypeList);
                }
            }
        }

        /// <summary>
        /// The four size properties have no range checks here, so zero or negative values go into
        /// the save request unchanged.
        /// </summary>
        public int LabelWidth {
            get { return this.Model.LabelWidth; }
            set {
                if (this.Model.LabelWidth != value) {
                    this.Model.LabelWidth = value;
                    this.RaisePropertyChanged(() => this.LabelWidth);
                }
            }
        }

        public int LabelHeight {
            get { return this.Model.LabelHeight; }
            set {
                if (this.Model.LabelHeight != value) {
                    this.Model.LabelHeight = value;
                    this.RaisePropertyChanged(() => this.LabelHeight);
                }
            }
        }

        public int ReportWidth {
            get { return this.Model.ReportWidth; }
            set {
                if (this.Model.ReportWidth != value) {
                    this.Model.ReportWidth = value;
                    this.RaisePropertyChanged(() => this.ReportWidth);
                }
            }
        }

        public int ReportHeight {
            get { return this.Model.ReportHeight; }
            set {
                if (this.Model.ReportHeight != value) {
                    this.Model.ReportHeight = value;
                    this.RaisePropertyChanged(() => this.ReportHeight);
                }
            }
        }

        #endregion

        #region Initialistion

        protected override void InitViewData() {
            base.InitViewData();
            // Assigns the field rather than the property, so the notification is raised explicitly
            // on the next line. ToList materialises the values so the binding does not enumerate
            // again.
            this._reportTypeList = Enum.GetValues(typeof(ReportTypeEnum)).Cast<ReportTypeEnum>().ToList();
            this.RaisePropertyChanged(() => this.ReportTypeList);

        }

        #endregion

        #region Event handling methods

        protected override void OnNavigateToViewForAdding() {
            base.OnNavigateToViewForAdding();
            // The title is the only visible difference between add and edit mode.
            this.Title = "Add Label Type";
        }

        protected override void CreateDefaultModel() {
            this.Model = new LabelSettingFullDTO();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback) {
            this.Title = "Edit Label Type";
            // Model is replaced only when the response arrives, and callback runs after that
            // assignment, so whatever the callback triggers sees the loaded entity. If no response
            // arrives, callback is never called.
            this.DataService.DispatchRequest<GetLabelSettingRequest, LabelSettingResponse>(new GetLabelSettingRequest { EntityId = id },
              response => {
                  this.Model = response.Entity;
                  callback();
              });
        }

        /// <summary>
        /// The save permission is AddLabelSetting in both add and edit mode.
        /// </summary>
        protected override PermissionEnum GetSavePermission() {
            return PermissionEnum.AddLabelSetting;
        }

        protected override void DispatchSaveRequest(Action<LabelSettingFullDTO> onSaved) {
            // The whole current Model is sent, and onSaved receives the entity the server returns
            // rather than the local Model.
            this.DataService.DispatchRequest<SaveLabelSettingRequest, LabelSettingResponse>(new SaveLabelSettingRequest { Entity = this.Model },
              response => onSaved(response.Entity));
        }

        #endregion
    }
}
