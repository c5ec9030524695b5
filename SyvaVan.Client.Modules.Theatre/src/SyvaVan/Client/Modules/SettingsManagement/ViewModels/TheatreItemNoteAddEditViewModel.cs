/*
 * Edits the note text of an existing patient item note. Category, description, note, pack flag and
 * item id come from navigation values, and the model is saved through DataService. Adding is
 * rejected, so the view can only edit; after a save it goes back, publishes a null
 * PatientItemNoteDTO event and invalidates "SiteSettingsClient".
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Theatre.ViewModels;
using Microsoft.Practices.Prism.Commands;
using FluentValidation;


namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ITheatreItemNoteAddEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatreItemNoteAddEditViewModel : AddEditRecordViewModel<PatientItemNoteDTO>, ITheatreItemNoteAddEditViewModel
    {
        #region Private Fields

        private string _category;
        private string _description;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public TheatreItemNoteAddEditViewModel()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Category and Description are read-only, are filled only in OnNavigatedToView, and raise
        /// no change notification.
        /// </summary>
        public string Category
        {
            get { return _category; }            
        }

        public string Description
        {
            get { return _description; }            
        }

        /// <summary>
        /// Note is the only editable value; it reads and writes Model.Note and raises
        /// PropertyChanged only when the value differs.
        /// </summary>
        public string Note
        {
            get { return Model.Note; }
            set
            {
                if (Model.Note != value)
                {
                    Model.Note = value;
                    RaisePropertyChanged(() => Note);
                }
            }
        }

        #endregion
       
        #region Protected / Private Methods

        protected override void OnNavigateToViewForAdding()
        {
            // Navigating here to add a record throws SystemException; only editing with an id is
            // supported.
            throw new SystemException("Add not valid");
        }

        protected override void CreateDefaultModel()
        {
            Model = new PatientItemNoteDTO();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _category = GetValueFromContext("Category");

            _description = GetValueFromContext("Description");

            base.OnNavigatedToView(navigationContext, callback);

            // These writes come after the base call because OnNavigateToViewForEditing replaces
            // Model with a new instance, so values set before it, if the base call reaches it,
            // would be lost. They go to Model directly, so no PropertyChanged is raised for Note.
            Model.Note = GetValueFromContext("Note");
            // bool.Parse accepts only "True" or "False" in any letter case, so any other IsPack
            // value throws.
            Model.IsPack = bool.Parse(GetValueFromContext("IsPack"));
            Model.ItemId = GetIdFromString(GetValueFromContext("ItemId"));
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Theatre Item Notes";

            CreateDefaultModel();

            Model.Id = id;

            callback.Invoke();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AddTheatreComments;
        }

        protected override void DispatchSaveRequest(Action<PatientItemNoteDTO> onSaved)
        {
            DataService.DispatchRequest<SavePatientItemNoteRequest, SyvaVan.Common.Responses.Theatre.PatientItemNoteResponse>(new SavePatientItemNoteRequest { Entity = Model },
                response =>
                {
                    GoBack();

                    // Publishes null, not the saved note, so subscribers get only a signal that a
                    // save happened.
                    EventAggregator.GetEvent<CompositePresentationEvent<PatientItemNoteDTO>>().Publish(null);

                    DataService.Invalidate("SiteSettingsClient");
                });
        }

        #endregion

    }
}
