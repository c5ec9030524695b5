/*
 * Edits the search filter for stock documents. The view model is exported through MEF and is not
 * kept alive in its Prism region. Each filter property reads and writes a field of the base
 * class's Filter, a StockDocumentFilterDTO, so that DTO holds all of the filter state. Filter must
 * therefore exist before any binding reads these properties. InitViewData builds the list of
 * document types that the view offers for selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IStockDocumentManagementFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockDocumentManagementFilterViewModel : EditFilterSearchViewModel<StockDocumentFilterDTO>, IStockDocumentManagementFilterViewModel
    {
        /// <summary>
        /// Stays null until InitViewData builds it, so a binding that reads DocumentTypes earlier
        /// gets null.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> _documentTypes;


        #region Constructors

        [ImportingConstructor]
        public StockDocumentManagementFilterViewModel()
        {

        }
        #endregion

        #region Properties
        public string Title
        {
            get { return "Stock Document Filter"; }
        }
        /// <summary>
        /// Reads and writes Filter.StockDescription, and raises change notification only when the
        /// new value differs from the stored one.
        /// </summary>
        public string Description
        {
            get
            {
                return Filter.StockDescription;
            }
            set
            {
                if (Filter.StockDescription != value)
                {
                    Filter.StockDescription = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Writes Filter.Title. This view model's own Title property is the fixed popup caption, so
        /// the two must not be swapped in bindings.
        /// </summary>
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
        /// Nullable to match Filter.DocumentType, so setting null clears a type that was chosen
        /// earlier.
        /// </summary>
        public DocumentTypeEnum? DocumentType
        {
            get
            {
                return Filter.DocumentType;
            }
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
        /// Maps to Filter.StockCode, despite the different name.
        /// </summary>
        public string UniqueCode
        {
            get
            {
                return Filter.StockCode;
            }
            set
            {
                if (Filter.StockCode != value)
                {
                    Filter.StockCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        /// <summary>
        /// Assigning a new collection raises notification here. Items added later notify through
        /// the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, DocumentTypeEnum>> DocumentTypes
        {
            get { return this._documentTypes; }
            set
            {
                if (this._documentTypes != value)
                {
                    this._documentTypes = value;
                    RaisePropertyChanged(() => this.DocumentTypes);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The base initialization runs first. A fresh collection then replaces any earlier one, so
        /// repeated calls do not pile up entries. The three entries are added in the order
        /// Procedure, Sop, Spd.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            this.DocumentTypes = new ObservableCollection<KeyValuePair<int, DocumentTypeEnum>>();
            this.DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Procedure));
            this.DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Sop));
            this.DocumentTypes.Add(new KeyValuePair<int, DocumentTypeEnum>(1, DocumentTypeEnum.Spd));
        }


        /// <summary>
        /// Passes the filter built by the base straight to the caller, with no document-specific
        /// defaults added.
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockDocumentFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                callback(filter);
            });
        }
        #endregion
    }
}
