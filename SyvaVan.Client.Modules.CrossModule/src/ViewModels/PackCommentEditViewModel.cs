/*
 * Edits the three comment lines of one pack, indexed 0 to 2. Opening for editing loads a
 * PackCommentListDTO by id, and SetComments copies its lines into three text fields. The user
 * edits those fields. Saving first runs GetComments, which writes them back into
 * Model.PackComments and creates any missing line, then sends the model. The code and description
 * properties write straight into Model. Activation publishes an enable session-control event and
 * deactivation a disable.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IPackCommentEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackCommentEditViewModel: AddEditRecordViewModel<PackCommentListDTO>, IPackCommentEditViewModel
    {

        [ImportingConstructor]
        public PackCommentEditViewModel()
        {
        }

        /// <summary>
        /// Writes go straight into Model, unlike the comment texts, which are buffered in fields
        /// until save.
        /// </summary>
        public string CodeLabel
        {
            get { return Model.UniqueCode; }
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => CodeLabel);
                }
            }
        }

        public string DescriptionLabel
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => DescriptionLabel);
                }
            }
        }
        /// <summary>
        /// Buffered copy of the line with index 0; Model.PackComments is only updated by
        /// GetComments during save.
        /// </summary>
        private string _comment1Text;
        public string Comment1Text
        {
            get { return _comment1Text; }
            set
            {
                if (_comment1Text != value)
                {
                    _comment1Text = value;
                    RaisePropertyChanged(() => Comment1Text);
                }
            }
        }
        private string _comment2Text;
        public string Comment2Text
        {
            get { return _comment2Text; }
            set
            {
                if (_comment2Text != value)
                {
                    _comment2Text = value;
                    RaisePropertyChanged(() => Comment2Text);
                }
            }
        }
        private string _comment3Text;
        public string Comment3Text
        {
            get { return _comment3Text; }
            set
            {
                if (_comment3Text != value)
                {
                    _comment3Text = value;
                    RaisePropertyChanged(() => Comment3Text);
                }
            }
        }
        /// <summary>
        /// Backing fields are set directly and the three notifications are raised once at the end.
        /// They are cleared first, so a pack with no comments shows blank fields instead of
        /// leftover text.
        /// </summary>
        private void SetComments()
        {
            _comment1Text = _comment2Text = _comment3Text = string.Empty;
            if (Model.PackComments.Any())
            {
                _comment1Text = Model.PackComments.FirstOrDefault(c => c.Index == 0).Text;
                _comment2Text = Model.PackComments.FirstOrDefault(c => c.Index == 1).Text;
                _comment3Text = Model.PackComments.FirstOrDefault(c => c.Index == 2).Text;
            }
            RaisePropertyChanged(() => Comment1Text);
            RaisePropertyChanged(() => Comment2Text);
            RaisePropertyChanged(() => Comment3Text);
        }
        /// <summary>
        /// Maps the fields to indexes in order: field 1 to 0, field 2 to 1, field 3 to 2.
        /// </summary>
        private void GetComments()
        {
            SetCommentText(0, _comment1Text);
            SetCommentText(1, _comment2Text);
            SetCommentText(2, _comment3Text);
        }
        /// <summary>
        /// For example, if only index 0 is stored, saving adds entries 1 and 2 with the field
        /// texts, which are empty strings if untouched. Existing entries keep their flags and only
        /// their Text changes.
        /// </summary>
        private void SetCommentText(int index, string text)
        {
            var comment = Model.PackComments.FirstOrDefault(c => c.Index == index);
            if (comment == null)
            {
                // A pack with no stored lines gets them here, printing on labels and checklists as
                // a new comment does in the item editor.
                comment = new PackCommentDTO { Index = index, IsLabel = true, IsCheckList = true };
                Model.PackComments.Add(comment);
            }
            comment.Text = text;
        }

        /// <summary>
        /// Starts with an empty list so SetCommentText can add lines when no record was loaded.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new PackCommentListDTO
            {
                PackComments = new System.Collections.Generic.List<PackCommentDTO>()
            };

        }

        /// <summary>
        /// Depends only on the EDIT_PACK permission, not on whether anything changed.
        /// </summary>
        public override bool CanSave()
        {
            return AuthorizationService.HasPermission(GetSavePermission());
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.EDIT_PACK;
        }

        protected override void DispatchSaveRequest(Action<PackCommentListDTO> onSaved)
        {
            // Must run before the request is built so the sent model carries the edited texts.
            GetComments();
            DataService.DispatchRequest(new SavePackCommentListRequest { Entity = Model }, (PackCommentListResponse response) =>
            {
                onSaved(response.Entity);
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this.Title = "Edit Item Comments";
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest(new GetPackCommentListRequest { EntityId = id }, (PackCommentListResponse response) =>
            {
                // Model is replaced before SetComments reads it, and callback runs last, so the
                // fields are filled by the time it runs.
                Model = response.Entity;
                SetComments();
                callback();
            });
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Mirrors OnViewDeactivated: enable runs after base activation, and disable runs
            // before base deactivation.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Enable);

        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Disable);
            base.OnViewDeactivated();
        }

    }
}
