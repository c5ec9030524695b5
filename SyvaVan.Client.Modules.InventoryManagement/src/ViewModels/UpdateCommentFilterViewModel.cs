/*
 * Filter panel for the pack comment update search. Each property reads and writes straight through
 * to the shared Filter DTO, and it raises a change notification only when the new value differs.
 * Edits made here therefore land in the same Filter object that the search uses.
 */
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IUpdateCommentFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class UpdateCommentFilterViewModel : EditFilterSearchViewModel<PackCommentUpdateFilterDTO>, IUpdateCommentFilterViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCommentFilterViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public UpdateCommentFilterViewModel()
        {

        }
        #endregion
        #region Properties

        /// <summary>
        /// Fixed caption; it is not declared as an override.
        /// </summary>
        public string Title
        {
            get { return "Pack Comment Filter"; }
        }

        /// <summary>
        /// Writes into Filter immediately, so the next search includes or excludes inactive
        /// comments without a separate apply step.
        /// </summary>
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string CommentText
        {
            get
            {
                return Filter.CommentText;
            }
            set
            {
                if (Filter.CommentText != value)
                {
                    Filter.CommentText = value;
                    RaisePropertyChanged(() => CommentText);
                }
            }
        }

        /// <summary>
        /// Exposes Filter.PageSize under a different name; for example, setting 50 stores 50 as the
        /// page size.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        #endregion
    }
}
