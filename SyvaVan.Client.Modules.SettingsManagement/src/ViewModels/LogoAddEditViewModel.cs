/*
 * Lets a user assign or replace a site's logo, for either decontamination or checklist use.
 * Navigation parameters say whether the site already has a logo and which kind is meant. When a
 * stored logo exists, it is fetched and shown beside the new image. A picked file arrives through
 * Uploader, which loads its bytes into the model and sets a preview and a file name. Saving sends
 * an edit request when the site has a logo and an add request otherwise; both carry the same model
 * and the decontamination flag.
 */
using System.IO;
using System.Windows.Media;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// View Model Responsible for adding and updating a Site Logo
    /// </summary>
    [Export(typeof(ILogoAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class LogoAddEditViewModel : AddEditRecordViewModel<LogoSaveDTO>,
                                                     ILogoAddEditViewModel
    {

        private ImageSource _newImage;
        private ImageSource _oldImage;
        private string _fileName;
        bool _hasLogo;
        /// <summary>
        /// Parsed from "IsDeconRequest" on navigation; it picks the titles and is sent with both
        /// the fetch and the save requests.
        /// </summary>
        public bool _isDecontaminationRequest;
        /// <summary>
        /// Used as the file picker filter on both the add and the edit path.
        /// </summary>
        string _documentFilter = "Document Files(*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf)|*.Jpg;*.Jpeg;*.Png;*.Bmp;*.Emf;*.Wmf";

        /// <summary>
        /// Initializes a new instance of the <see cref="LogoAddEditViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public LogoAddEditViewModel()
        {
            Model = new LogoSaveDTO();
        }
        /// <summary>
        /// Supported Document Formats
        /// </summary>
        protected override string ImageDocFilter
        {
            get
            {
                return base.ImageDocFilter;

            }
            set
            {

                base.ImageDocFilter = value;


            }

        }

        /// <summary>
        /// Invoked by the upload process enables you to use the stream as you see fit
        /// </summary>
        /// <param name="filename">the filename</param>
        /// <param name="data">the actual stream to be used</param>
        protected override void Uploader(string filename, Stream data, bool invalidfile = false)
        {

            // The buffer is sized from the stream's Length, so the stream must support Length. Its
            // bytes become the model's picture, and setting FileName then fills the model's
            // LogoName and enables CanGo.
            var buffer = new byte[data.Length];
            data.Read(buffer, 0, (int)data.Length);
            Model.PictureStream = buffer;
            FileName = filename;
            NewImage = ImageDocumentHelper.GetBitmapImage(buffer);       
           
        }
        /// <summary>
        /// The new image uploaded
        /// </summary>
        public ImageSource NewImage
        {
            get { return _newImage; }
            set
            {
                _newImage = value;
                RaisePropertyChanged(() => NewImage);
                RaisePropertyChanged(() => NewImageVisible);
            }
        }

        /// <summary>
        /// The old image currently on file
        /// </summary>
        public ImageSource OldImage
        {
            get { return _oldImage; }
            set
            {
                _oldImage = value;
                RaisePropertyChanged(() => OldImage);
                RaisePropertyChanged(() => OldImageVisible);
            }
        }

        /// <summary>
        /// Indicates whether the new image has been uploaded
        /// </summary>
        public bool NewImageVisible
        {
            get { return NewImage != null; }
        }

        /// <summary>
        /// Indicates whether an existing logo is being edited
        /// </summary>
        public bool OldImageVisible
        {
            // Follows the mode rather than OldImage, so in edit mode it is true even when no
            // stored logo was fetched.
            get { return IsEditing; }
        }

        /// <summary>
        /// The name of the logo file
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                // Keeps the model's LogoName in step with the displayed name. When ClearContent
                // sets null here, it touches the model that is replaced immediately afterwards.
                this.Model.LogoName = value;
                RaisePropertyChanged(() => FileName);
                RaisePropertyChanged(() => CanGo);
            }
        }


        /// <summary>
        /// Determines whether this can save or not
        /// </summary>
        public bool CanGo
        {
            // True once a file has been uploaded or a stored logo's name has been loaded;
            // ClearContent resets it to false.
            get { return FileName != null; }
        }


        protected override void CreateDefaultModel()
        {
            Model = new LogoSaveDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The same permission is required whether a logo is added or replaced.
            return PermissionEnum.LogoAdd;
        }

        protected override void OnNavigateToViewForAdding()
        {
            ImageDocFilter = _documentFilter;
            IsEditing = false;
            ClearContent();
            Title = _isDecontaminationRequest ? "Assign Decontamination Logo" : "Assign Checklist Logo";
        }

        private void ClearContent()
        {
            NewImage = null;
            OldImage = null;
            FileName = null;
            // Model is replaced last, so any caller that fills model fields, such as SiteID in
            // edit mode, must do so after this call.
            Model = new LogoSaveDTO();
        }


        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // TryParse yields false for a missing or unreadable value, so the site is then treated
            // as having no logo and the request as a checklist one. Both flags are read before the
            // base call so that every later step sees them.
            bool.TryParse(GetValueFromContext("HasLogo"),out _hasLogo);
            bool.TryParse(GetValueFromContext("IsDeconRequest"), out _isDecontaminationRequest);
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            OldImage = null;
            ImageDocFilter = _documentFilter;
            IsEditing = true;
            ClearContent();
            Title = _isDecontaminationRequest ? "Assign Decontamination Logo" : "Assign Checklist Logo";
            // Set after ClearContent, which would otherwise discard it along with the old model.
            Model.SiteID = id;

            // Without a stored logo no request is made, and callback is invoked directly.
            if (_hasLogo)
            {
                DataService.DispatchRequest<GetSiteLogoRequest, GetLogoResponse>(
                new GetSiteLogoRequest
                {
                    SiteLocationId = id,
                    isDeconRequest = _isDecontaminationRequest,
                },
                    response =>
                    {
                        // The custom message is replaced by the server's FailureReason when one is
                        // given. The callback is still invoked on this path.
                        if (response.IsSuccess == false || response.Entity == null)
                        {
                            string error = "There are no logo images available for the selected Site";
                            if (!string.IsNullOrEmpty(response.FailureReason))
                                error = response.FailureReason;

                            RaiseNotificationRequest("Unavailable Logo Image", error);
                            callback();
                            return;
                        }

                        // The stored name and bytes go into the model's Old fields, so the save
                        // request carries them alongside any new upload. FileName is set to the
                        // stored name, which enables CanGo without a new upload.
                        var buffer = response.Entity.Stream;
                        Model.OldPictureName = response.Entity.Name;
                        Model.OldPictureStream = response.Entity.Stream;                  
                        OldImage = ImageDocumentHelper.GetBitmapImage(buffer);
                        Title = _isDecontaminationRequest ? "Edit Decontamination Logo" : "Edit Checklist Logo";
                        FileName = response.Entity.Name.ToString();
                        RaisePropertyChanged(() => OldImageVisible);
                        callback();

                    });
            }
            else
            {
                callback();
            }
        }

        private IList<Guid> IdList { get; set; }

        /// <summary>
        /// _hasLogo chooses an edit request over an add request. In both cases onSaved receives a
        /// new, empty LogoSaveDTO rather than data from the response.
        /// </summary>
        protected override void DispatchSaveRequest(Action<LogoSaveDTO> onSaved)
        {

            if (_hasLogo)
            {
                DataService.DispatchRequest<EditSiteLogoRequest, SaveLogoResponse>(new EditSiteLogoRequest
                {
                    Entity = Model,
                    isDeconRequest = _isDecontaminationRequest
                },
                response =>
                {
                    onSaved(new LogoSaveDTO());
                });
            }
            else
            {
                DataService.DispatchRequest<AddLogoToSiteRequest, SaveLogoResponse>(new AddLogoToSiteRequest
                {
                    Entity = Model,
                    isDeconRequest = _isDecontaminationRequest
                },
                response =>
                {
                    onSaved(new LogoSaveDTO());
                });
            }
        }
    }

}
