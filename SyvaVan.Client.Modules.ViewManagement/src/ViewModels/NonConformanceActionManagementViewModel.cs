/*
 * Lists non-conformance packs and drives their edit, sign-off, reinstate, comment-history and
 * file-viewing popups from the current selection. Each action builds a UriQuery holding the
 * selected record's Id plus mode flags and navigates PopupRegion to a named view. Most actions
 * share NonConformanceAddView and are told apart by the SignOff, Reinstate and Adhoc flags.
 * Sign-off splits by count: one record opens the popup, while several go through a quick-text
 * prompt, a bulk save request and then a fresh search. Gated commands are re-queried when the
 * selection changes, and each action re-checks its gate and throws InvalidOperationException if
 * the check fails.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using System.Linq;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(INonConformanceActionManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class NonConformanceActionManagementViewModel : SearchResultsViewModel<NonConformancePackFilterDTO, NonConformancePackHeaderDTO>, INonConformanceActionManagementViewModel
    {
        #region Fields

        private DelegateCommand _editCommand;
        private DelegateCommand _signOffCommand;
        private DelegateCommand _reinstateCommand;
        private readonly DelegateCommand _filterCommand;
        private DelegateCommand _commentHistoryCommand;
        private DelegateCommand _viewFilesCommand;
        private readonly InteractionRequest<Confirmation> _nonConformanceSignOff;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public NonConformanceActionManagementViewModel()
        {
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _signOffCommand = new DelegateCommand(SignOff, CanSignOff);
            _reinstateCommand = new DelegateCommand(Reinstate, CanReinstate);
            // Filter has no CanExecute predicate and is never re-queried, so it stays enabled
            // whatever is selected.
            _filterCommand = new DelegateCommand(FilterPack);
            _commentHistoryCommand = new DelegateCommand(CommentHistory, CanViewCommentHistory);
            _viewFilesCommand = new DelegateCommand(ViewFiles, CanViewFiles);

            _nonConformanceSignOff = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Non Conformance Action Management"; }
        }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public System.Windows.Input.ICommand SignOffCommand
        {
            get { return _signOffCommand; }
        }

        public System.Windows.Input.ICommand ReinstateCommand
        {
            get { return _reinstateCommand; }
        }

        public System.Windows.Input.ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public System.Windows.Input.ICommand CommentHistoryCommand
        {
            get { return _commentHistoryCommand; }
        }

        public System.Windows.Input.ICommand ViewFilesCommand
        {
            get { return _viewFilesCommand; }
        }

        /// <summary>
        /// Needs exactly one selected record and any one of the view, sign-off or reinstate
        /// permissions; with two records selected this returns false even if the user holds all
        /// three.
        /// </summary>
        private Boolean CanEdit()
        {
            return SelectedResult != null
                   && SelectedResults != null
                   && SelectedResults.Count() == 1
                   && (AuthorizationService.HasPermission(PermissionEnum.InstrumentTrackingViewNonConformance)
                   || AuthorizationService.HasPermission(PermissionEnum.InstrumentTrackingSignOffNonConformancePack)
                   || AuthorizationService.HasPermission(PermissionEnum.InstrumentTrackingReinstateNonConformance));
        }

        private void Edit()
        {
            if (CanEdit() == false)
                throw new InvalidOperationException();

            var parms = new UriQuery();

            parms.Add("id", SelectedResult.Id.ToString());
            // Adhoc is added only when true; for a record that is not ad hoc the query has no
            // Adhoc key at all.
            if(SelectedResult.IsAdHoc)
                parms.Add("Adhoc", true.ToString());

            NavigateToView("PopupRegion", "NonConformanceAddView", parms);
        }

        private Boolean CanSignOff()
        {
            // A null or empty selection falls through to false. For a non-empty selection the
            // sign-off permission is checked only when every selected record is active: three
            // active records pass, but two active records and one inactive record return false.
            if ((SelectedResults != null) && (SelectedResults.Count() > 0))
            {
                // hasInactive is true exactly when All finds every selected record active.
                var hasInactive = SelectedResults.All(x => x.IsActive == true);

                if (hasInactive)
                {
                    return (AuthorizationService.HasPermission(Common.Enums.PermissionEnum.InstrumentTrackingSignOffNonConformancePack));
                }
            }
            return false;
        }

        private void SignOff()
        {
            if (CanSignOff() == false)
                throw new InvalidOperationException();

            // A single selection opens the same popup as Edit, with SignOff=True added; the Id is
            // taken from SelectedResult, not from the SelectedResults collection.
            if (SelectedResults.Count() == 1)
            {
                UriQuery query = new UriQuery();
                query.Add("id", SelectedResult.Id.ToString());
                query.Add("SignOff", true.ToString());

                if (SelectedResult.IsAdHoc)
                {
                    query.Add("Adhoc", true.ToString());
                }

                NavigateToView("PopupRegion", "NonConformanceAddView", query);
            }
            else
            {
                // Two or more records reach here, and CanSignOff has already confirmed that all of
                // them are active.
                SignOffMultipleRecords();
            }
        }
        private void SignOffMultipleRecords()
        {        
            var message = "Sign Off Selected Non Conformance Records";
            // With three records selected the prompt reads "You have selected 3 records to sign
            // off", then a blank line and the request to enter a comment. The comment is
            // mandatory, is capped at 500 characters and shows a text count.
            QuickTextDTO content = new QuickTextDTO
            {
                UserPrompt = ("You have selected " + SelectedResults.Count() + " records to sign off" + Environment.NewLine + Environment.NewLine + "Please enter their sign off comment and confirm"),
                MaxQuickTextLength = 500,
                IsTextOptional = false,
                DisplayTextCount = true
            };

            RaiseQuickTextRequest(message, content, (confirmed, quickText) =>
            {
                // A cancelled prompt does nothing; the comment text is used only after
                // confirmation.
                if (confirmed)
                    SignOffMultipleRecordsSave(quickText.QuickText);
            }
           );
        }

        void SignOffMultipleRecordsSave(String signOffComment)
        {
            // The Ids are copied out of SelectedResults at save time, so the request carries the
            // selection as it stood when the comment was confirmed.
            List<Guid> selectedResultIds = new List<Guid>();
            foreach (var selectedResult in SelectedResults)
            {
                selectedResultIds.Add(selectedResult.Id);
            }

            DataService.DispatchRequest<SaveNonConformanceBulkSignOffRequest, EmptyResponse>(
                new SaveNonConformanceBulkSignOffRequest() { NonConformanceIds = selectedResultIds, SignOffComment = signOffComment },
                response =>
                {
                    // The response body is ignored; the search is re-run after the bulk save
                    // completes, which refreshes the results.
                    this.Search();
                }
            );
        }

        private Boolean CanReinstate()
        {
            // Reinstate is the inverse case: exactly one selected record that is inactive, plus
            // the reinstate permission.
            return SelectedResult != null
                    && !SelectedResult.IsActive
                    && SelectedResults != null
                    && SelectedResults.Count() == 1
                    && AuthorizationService.HasPermission(Common.Enums.PermissionEnum.InstrumentTrackingReinstateNonConformance);
        }

        private void Reinstate()
        {
            if (CanReinstate() == false)
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("Reinstate", true.ToString());

            if (SelectedResult.IsAdHoc)
            {
                query.Add("Adhoc", true.ToString());
            }

            NavigateToView("PopupRegion", "NonConformanceAddView", query);

        }

        private void FilterPack()
        {
            // Passes the live Filter object as the navigation parameter, so the filter view
            // receives the same instance that this search uses.
            NavigateToView("PopupRegion", "NonConformanceActionFilterView", parameter: this.Filter);
        }

        private Boolean CanViewFiles()
        {
            // No permission or single-selection check: only the focused SelectedResult is tested
            // for an attached image or document.
            return SelectedResult != null
                && (SelectedResult.HasImage || SelectedResult.HasDocument);
        }

        private void ViewFiles()
        {
            if (CanViewFiles() == false)
                throw new InvalidOperationException();

            var uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "NonConformanceMediaView", uriQuery);

        }

        private Boolean CanViewCommentHistory()
        {
            // Open to any user, but only with exactly one record selected.
            return SelectedResult != null
                && SelectedResults != null
                && SelectedResults.Count() == 1;
        }

        private void CommentHistory()
        {
            if (CanViewCommentHistory() == false)
                throw new InvalidOperationException();

            var uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "NonConformanceCommentHistoryView", uriQuery);

        }

        #endregion

        #region Overrides

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Each gated command is re-queried here because all five predicates read the
            // selection; FilterCommand has no predicate and is left out.
            _editCommand.RaiseCanExecuteChanged();
            _signOffCommand.RaiseCanExecuteChanged();
            _reinstateCommand.RaiseCanExecuteChanged();
            _commentHistoryCommand.RaiseCanExecuteChanged();
            _viewFilesCommand.RaiseCanExecuteChanged();
        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<NonConformancePackHeaderDTO>> callback)
        {
            // Unlike the autoclave search, this sends the Filter unchanged; the site and ad-hoc
            // defaults are set in CreateDefaultFilter instead.
            DataService.DispatchRequest<SearchNonConformancePackRequest, NonConformancePackSearchResponse>(
                (new SearchNonConformancePackRequest() { EntityFilter = this.Filter }),
                response => { callback(response); }
            );
        }

        protected override void CreateDefaultFilter(Action<NonConformancePackFilterDTO> callback)
        {
            // Lets the base build the filter, then sets the user's default site and the Both
            // ad-hoc option; the caller's callback runs only after these two values are set.
            base.CreateDefaultFilter(
                filter =>
                {
                    filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                    filter.AdHocFilterType = FilterExclusionTypeEnum.Both;
                    callback(filter);
                }
             );
        }

        #endregion

    }
}
