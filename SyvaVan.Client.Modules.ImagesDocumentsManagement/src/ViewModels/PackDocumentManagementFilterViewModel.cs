/*
 * Backs the pack document advanced filter popup, where each search field reads and writes straight
 * through to the inherited Filter DTO, so edits in the view change that DTO in place. InitViewData
 * runs the base setup first and then fills DocumentTypes with the three document kinds the view
 * offers. CreateDefaultFilter passes the filter built by the base on to the caller unchanged. Each
 * setter raises a change notification only when the new value differs from the stored one, so
 * setting the same value again stays silent.
 */
#region

using System;
using SyvaVan.Common.TransferObjects.Inventory;

#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;

#endregion

#endregion

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    /// <summary>
    /// ViewModel used to display the document management advanced filter view.
    /// </summary>
    [Export(typeof (IPackDocumentManagementFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackDocumentManagementFilterViewModel
        : EditFilterSearchViewModel<PackDocumentFilterDTO>, IPackDocumentManagementFilterViewModel
    {
        #region Private Members

        /// <summary>
        /// Backing store for DocumentTypes; it stays null until InitViewData builds it, so a view
        /// bound before then has no choices to show.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> _documentTypes;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PackDocumentManagementFilterViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public PackDocumentManagementFilterViewModel()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return "Pack Document Filter"; }
        }

        /// <summary>
        /// Gets or sets the pack description.
        /// </summary>
        /// <value>The pack description.</value>
        public string Description
        {
            get
            {
                // No local copy is kept and the value lives on Filter, so Filter must already
                // exist when the view binds, or this access throws a NullReferenceException.
                return Filter.PackDescription;
            }
            set
            {
                // The equality check means that assigning the text already held on the filter
                // neither writes it again nor raises a notification.
                if (Filter.PackDescription != value)
                {
                    Filter.PackDescription = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the document.
        /// </summary>
        /// <value>The document title.</value>
        public string DocumentTitle
        {
            get
            {
                return Filter.Title;
            }
            set
            {
                if (Filter.Title != value)
                {
                    Filter.Title = value;
                    RaisePropertyChanged(() => DocumentTitle);
                }
            }
        }

        /// <summary>
        /// Nullable, so the filter can hold no document type at all; the lifted != treats null and
        /// null as equal, so clearing a choice that is already empty raises nothing.
        /// </summary>
        public DocumentTypeEnum? DocumentType
        {
            get { return Filter.DocumentType; }
            set
            {
                if (Filter.DocumentType != value)
                {
                    Filter.DocumentType = value;
                    RaisePropertyChanged(() => DocumentType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the user code.
        /// </summary>
        /// <value>The user code.</value>
        public string UserCode
        {
            get
            {
                return Filter.PackUserCode;
            }
            set
            {
                if (Filter.PackUserCode != value)
                {
                    Filter.PackUserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        /// <summary>
        /// Gets or sets the unique code.
        /// </summary>
        /// <value>The unique code.</value>
        public string UniqueCode
        {
            get
            {
                return Filter.PackUniqueCode;
            }
            set
            {
                if (Filter.PackUniqueCode != value)
                {
                    Filter.PackUniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        /// <summary>
        /// Item source for the document type choices; replacing the whole collection raises this
        /// notification, while the Add calls in InitViewData rely on the ObservableCollection's own
        /// change events.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> DocumentTypes
        {
            get { return _documentTypes; }
            set
            {
                if (_documentTypes != value)
                {
                    _documentTypes = value;
                    RaisePropertyChanged(() => DocumentTypes);
                }
            }
        }

        #endregion

        protected override void InitViewData()
        {
            // The base setup runs first, then the list is replaced, so each call starts from a
            // fresh three-item collection instead of appending to an old one.
            base.InitViewData();

            DocumentTypes = new ObservableCollection<KeyValuePair<int, DocumentTypeEnum>>();
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.PDF));
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Image));
            DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Other));
        }

        protected override void CreateDefaultFilter(Action<PackDocumentFilterDTO> callback)
        {
            // The lambda hands the base-created filter to the caller unaltered, so the default
            // filter is exactly what the base builds.
            base.CreateDefaultFilter(filter =>
            {
                callback.Invoke(filter);
            });
        }
    }
}
