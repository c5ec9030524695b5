/*
 * Sends a test email to a contact chosen for a triggered event and reports whether it went out. On
 * navigation a default model is created; when the context carries an id, the triggered event is
 * fetched and replaces it. Email contacts load separately into a sorted list. The test command is
 * enabled only once the model holds a non-empty contact id, and its result appears in a
 * notification whose OK closes the view. Saving is switched off.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// View model that implements the <see cref="ITriggeredEventTestConnectionViewModel"/> view model interface.
    /// </summary>
    [Export(typeof(ITriggeredEventTestConnectionViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TriggeredEventTestConnectionViewModel : EditableViewModel<TriggeredEventFullDTO>, ITriggeredEventTestConnectionViewModel
    {
        #region Data Members
        /// <summary>
        /// Source of the email contact list loaded in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;
        ObservableCollection<ForeignKeyItem> _contactNameList;
        private DelegateCommand _testConnectonCommand;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggeredEventTestConnectionViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public TriggeredEventTestConnectionViewModel(ILookupsDataService lookupsDataService)
        {
            _lookupsDataService = lookupsDataService;
            _testConnectonCommand = new DelegateCommand(TestConnection, CanTestConnection);
        }

        #endregion

        #region Commands
        /// <summary>
        /// Command for testing the connection by sending an email to the given email address.
        /// </summary>
        public ICommand TestConnectionCommand
        {
            get { return _testConnectonCommand; }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The currently selected contact’s id.
        /// </summary>
        public Guid ContactId
        {
            // Reads and writes straight through to Model.ContactId, so it always reflects
            // whichever model is current.
            get { return Model.ContactId; }
            set
            {
                if (Model.ContactId != value)
                {
                    Model.ContactId = value;
                    RaisePropertyChanged(() => ContactId);
                    // Changing the contact can enable or disable the test command, so its
                    // CanExecute is re-queried.
                    _testConnectonCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Methods

        private bool CanTestConnection()
        {
            // Guid.Empty means no contact is chosen, and the test stays disabled.
            return Model.ContactId != Guid.Empty;
        }

        private void TestConnection()
        {
            // Sends the chosen contact with IsTestService set to false; the callback passes the
            // reply to ShowTestResult.
            DataService.DispatchRequest<TriggeredEventTestConnectionRequest, TriggeredEventTestConnectionResponse>(new TriggeredEventTestConnectionRequest
            {
                IsTestService = false,
                ContactId = Model.ContactId
            }, response =>
            {
                ShowTestResult(response);
            });
        }

        private void ShowTestResult(TriggeredEventTestConnectionResponse result)
        {
            // On success with address a, the text reads "An email has been sent to a", then a
            // blank line, then "Please check their Inbox for receipt". On failure, the server's
            // Message follows "The returned message was:" on a line of its own.
            string response = string.Empty;

            // if the service returned succesfully then emails were sent
            if (result.IsSuccess)
            {
                response = "An email has been sent to " + result.EmailAddress;
                response = response + Environment.NewLine + Environment.NewLine;
                response = response + "Please check their Inbox for receipt";
            }
            else
            {
                response = "The email to " + result.EmailAddress + " was not sent";
                response = response + Environment.NewLine + Environment.NewLine;
                response = response + "The returned message was:";
                response = response + Environment.NewLine;
                response = response + result.Message;
            }

            // show a confirmation of whether the test is successful or not and navigate back to the previous view when OK is clicked
            RaiseNotificationRequest("Test Email", response, () => this.GoBack());
        }
        #endregion
        /// <summary>
        /// A list containing contact names.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> ContactNameList
        {
            get { return _contactNameList; }
            set
            {
                if (_contactNameList != value)
                {
                    _contactNameList = value;
                    RaisePropertyChanged(() => ContactNameList);
                }
            }
        }
        #region Overrides of EditableViewModel<TriggeredEventFullDTO>

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Test Email Connection";
            // A default model is set first so that ContactId and the command's CanExecute have a
            // model to read while the fetch below is pending.
            CreateDefaultModel();
            var id = GetIdFromContext(navigationContext);

            // Without an id, the default model stays and the contact must be picked from the list.
            if (id != null)
            {
                GetContactDetails(id.Value);
            }

            base.OnNavigatedToView(navigationContext, callback);
        }

        private void GetContactDetails(Guid id)
        {
            DataService.DispatchRequest<GetTriggeredEventRequest, TriggeredEventResponse>(new GetTriggeredEventRequest
            {
                EntityId = id
            },
                response =>
                {
                    Model = response.Entity;
                    // The fetched model may already carry a contact, so the command's state is
                    // checked again.
                    _testConnectonCommand.RaiseCanExecuteChanged();
                });
        }

        #endregion

        #region Overrides of EditableViewModel<TriggeredEventFullDTO>


        protected override void CreateDefaultModel()
        {
            var newmodel = new TriggeredEventFullDTO();
            newmodel.IsActive = true;
            newmodel.EventTypeId = Guid.Empty;
            Model = newmodel;
        }
        #endregion

        protected override void InitViewData()
        {
            base.InitViewData();

            _lookupsDataService.GetAllEmailContacts(myList =>
            {
                // Contacts are shown ordered by Description.
                ContactNameList = new ObservableCollection<ForeignKeyItem>(myList.OrderBy(x => x.Description));
            }, false);
        }

        public override bool CanSave()
        {
            // Saving is disabled; this view only tests the connection and leaves through GoBack
            // after showing the result.
            return false;
        }

        public override void Save()
        {
        }
    }
}
