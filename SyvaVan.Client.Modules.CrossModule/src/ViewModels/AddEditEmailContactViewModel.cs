using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
  /// <summary>
  /// View model interface <see cref="AddEditEmailContactViewModel"/>
  /// </summary>
  [Export(typeof(IAddEditEmailContactViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public sealed class AddEditEmailContactViewModel : AddEditChildViewModel<ContactEmailDTO>, IAddEditEmailContactViewModel
  {
    /// <summary>
    /// The operator contact email list
    /// </summary>
    private ObservableCollection<ContactEmailDTO> _operatorContactEmailList;

    /// <summary>
    /// The data service
    /// </summary>
    private readonly ICrossModuleDataService _dataService;

    /// <summary>
    /// The email contact
    /// </summary>
    private ContactEmailDTO _emailContact;

    /// <summary>
    /// The existing record id
    /// </summary>
    private Guid? _existingRecordId;

    /// <summary>
    /// The edit type
    /// </summary>
    private string _editType;

    /// <summary>
    /// The edit contact header text
    /// </summary>
    private string _editContactHeaderText;

    /// <summary>
    /// The save button text
    /// </summary>
    private string _saveButtonText;

    /// <summary>
    /// The show existing contact list
    /// </summary>
    private bool _showExistingContactList;

    /// <summary>
    /// Initializes a new instance of the <see cref="AddEditEmailContactViewModel"/> class.
    /// </summary>
    /// <param name="settingsService">The settings service.</param>
    /// <param name="dataService">The data service.</param>
    /// <param name="emailFormatValidator">The email format validator.</param>
    /// <param name="emailWhitelistValidator">The email whitelist validator.</param>
    [ImportingConstructor]
    public AddEditEmailContactViewModel(ISettingsService settingsService, ICrossModuleDataService dataService, IEmailFormatValidator emailFormatValidator, IEmailWhitelistValidator emailWhitelistValidator)
    {
      this._dataService = dataService;
      // The validator is built here rather than imported, because it needs the settings service
      // and both e-mail validators.
      this.Validator = new ContactEmailValidator(settingsService, emailFormatValidator, emailWhitelistValidator);
    }

    /// <summary>
    /// Gets a value indicating whether to show existing contact list.
    /// </summary>
    /// <value><c>true</c> if show existing contact list; otherwise, <c>false</c>.</value>
    public bool ShowExistingContactList => this._showExistingContactList;

    /// <summary>
    /// Gets a value indicating whether enable text field.
    /// </summary>
    /// <value><c>true</c> if enable text field; otherwise, <c>false</c>.</value>
    public bool EnableTextField => !this.ShowExistingContactList || !this._existingRecordId.HasValue;

    /// <summary>
    /// Gets or sets the operator contact email list.
    /// </summary>
    /// <value>The operator contact email list.</value>
    public ObservableCollection<ContactEmailDTO> OperatorContactEmailList
    {
      get
      {
        return this._operatorContactEmailList;
      }

      set
      {
        if (this._operatorContactEmailList != value)
        {
          this._operatorContactEmailList = value;
          this.RaisePropertyChanged(() => this.OperatorContactEmailList);
          // ShowExistingContactList is not derived from the list, but the view re-reads it
          // whenever the list is replaced.
          this.RaisePropertyChanged(() => this.ShowExistingContactList);
        }
      }
    }

    /// <summary>
    /// Gets or sets the existing record id.
    /// </summary>
    /// <value>The existing record id.</value>
    public Guid? ExistingRecordId
    {
      get
      {
        return this._existingRecordId;
      }

      set
      {
        if (this._existingRecordId != value)
        {
          this._existingRecordId = value;
          this.RaisePropertyChanged(() => this.ExistingRecordId);

          if (this.ShowExistingContactList && this._existingRecordId.HasValue)
          {
            // Single throws unless exactly one contact in the list has the chosen id, so the list
            // must be loaded and hold unique ids before an id is set while the list is shown.
            var chosenOperator = this._operatorContactEmailList.Single(x => x.Id == this._existingRecordId);

            //Assigns the name and email from the existing contact.
            this.Name = chosenOperator.Name;
            this.Email = chosenOperator.Email;
            if (this.Model.Id != this._existingRecordId)
            {
              // The model takes the chosen contact's id, so saving refers to that existing record
              // rather than creating a new one.
              this.Model.Id = this._existingRecordId.Value;
            }
          }
          else if (this.ShowExistingContactList && !this._existingRecordId.HasValue)
          {
            // With no contact chosen the model is a new contact again.
            this.Model.Id = Guid.Empty;
          }

          // EnableTextField depends on ExistingRecordId, so it is refreshed on every change,
          // including when the id is cleared.
          this.RaisePropertyChanged(() => this.EnableTextField);
        }
      }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
      get
      {
        return this.Model.Name;
      }

      set
      {
        if (this.Model.Name != value)
        {
          this.Model.Name = value;
          this.RaisePropertyChanged(() => this.Name);
        }
      }
    }

    /// <summary>
    /// Gets or sets the email.
    /// </summary>
    /// <value>The email.</value>
    public string Email
    {
      get
      {
        return this.Model.Email;
      }

      set
      {
        if (this.Model.Email != value)
        {
          this.Model.Email = value;
          this.RaisePropertyChanged(() => this.Email);
        }
      }
    }

    /// <summary>
    /// Gets the edit contact header text.
    /// </summary>
    /// <value>The edit contact header text.</value>
    public string EditContactHeaderText => this._editContactHeaderText;

    /// <summary>
    /// Gets the save button text.
    /// </summary>
    /// <value>The save button text.</value>
    public string SaveButtonText => this._saveButtonText;

    /// <summary>
    /// Overrides the base implementation to control what happens when view is loaded
    /// We can specify the setting item id to get setup for editing, or nothing to
    /// go into Add new item mode
    /// </summary>
    /// <param name="navigationContext">Contains the navigation parameters</param>
    /// <param name="callback">A callback action to be called once the view has completed loading</param>
    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      // Errors stay hidden while the form loads, so an empty new contact does not open already
      // showing validation errors.
      this.IsErrorReportingDisabled = true;
      // Expected values are "Add", "AddSelf" and "Edit"; any other value leaves the header, button
      // text and list flag as they were.
      this._editType = navigationContext.Parameters["IsEditing"];
      switch (this._editType)
      {
        case "Add":
          this._editContactHeaderText = "Add New Contact";
          this._showExistingContactList = true;
          this._saveButtonText = "Add";
          break;
        case "AddSelf":
          this._editContactHeaderText = "Add Yourself As Contact";
          this._showExistingContactList = false;
          this._saveButtonText = "Add";
          break;
        case "Edit":
          this._editContactHeaderText = "Update Existing Contact";
          this._showExistingContactList = false;
          this._saveButtonText = "Update";
          break;
      }

      this.RaisePropertyChanged(() => this.EditContactHeaderText);
      this.RaisePropertyChanged(() => this.SaveButtonText);
      // The base navigation runs after the texts are set, and it leads to the editing path below.
      base.OnNavigatedToView(navigationContext, callback);
    }

    /// <inheritdoc />
    protected override void OnNavigateToViewForAdding()
    {
      // Every navigation on this screen is expected to go through the editing path with a supplied
      // model, so the adding path is treated as invalid.
      throw new InvalidOperationException();
    }

    /// <inheritdoc />
    protected override void CreateDefaultModel()
    {
      this.Model = new ContactEmailDTO();
    }

    /// <inheritdoc />
    protected override void OnNavigateToViewForEditing(ContactEmailDTO child, Action callback)
    {
      this.Model = child;
      // An empty Guid marks a new contact, so no existing record is selected.
      this.ExistingRecordId = this.Model.Id != Guid.Empty ? (Guid?)this.Model.Id : null;

      this.InitOperatorEmailContactLookUp();
      this.RaisePropertyChanged(() => this.ShowExistingContactList);
      this.RaisePropertyChanged(() => this.EnableTextField);
      this.RaisePropertyChanged(() => this.Name);
      this.RaisePropertyChanged(() => this.Email);
      callback();

      this.CheckToEnableErrorReporting();
    }

    /// <summary>
    /// Inits the operator email contact look up.
    /// </summary>
    private void InitOperatorEmailContactLookUp()
    {
      this.AddAsyncInitAction<IList<ContactEmailDTO>>(this._dataService.GetOperatorContactEmails, (list) =>
      {
        // A null list is replaced with an empty one so later lookups never meet a null collection.
        // With no contacts there is nothing to pick, so the list is hidden.
        this.OperatorContactEmailList = new ObservableCollection<ContactEmailDTO>(list ?? new List<ContactEmailDTO>());
        if (list == null || list.Count == 0)
        {
          this._showExistingContactList = false;
          this.RaisePropertyChanged(() => this.ShowExistingContactList);
        }
      });
    }

    /// <summary>
    /// Called when [saved].
    /// </summary>
    /// <param name="entity">The entity.</param>
    protected override void OnSaved(ContactEmailDTO entity)
    {
      // The model is kept so OnGoBack can publish the saved contact after the base handling runs.
      this._emailContact = this.Model;
      base.OnSaved(entity);
    }

    /// <summary>
    /// Called when [go back].
    /// </summary>
    /// <param name="canContinue">if set to <c>true</c> [can continue].</param>
    protected override void OnGoBack(bool canContinue)
    {
      if (this._editType == "Edit")
      {
        // Edits and additions go out as different events. If the screen closes without saving,
        // _emailContact is null and null is published.
        this.EventAggregator.GetEvent<ContactEmailEditEvent>().Publish(this._emailContact);
      }
      else
      {
        this.EventAggregator.GetEvent<ContactEmailChangedEvent>().Publish(this._emailContact);
      }

      // Cleared so a later close does not publish the same contact again.
      this._emailContact = null;
      base.OnGoBack(canContinue);
    }

    /// <summary>
    /// Checks to enable error reporting.
    /// </summary>
    private void CheckToEnableErrorReporting()
    {
      // Error reporting is switched on only when both name and e-mail are already filled, as for
      // an existing contact.
      if (!string.IsNullOrEmpty(this.Model.Name) && !string.IsNullOrEmpty(this.Model.Email))
      {
        this.IsErrorReportingDisabled = false;
      }
      else
      {
        this.IsErrorReportingDisabled = true;
      }

      // The empty property name tells bindings that all properties changed, so validation display
      // refreshes across the form.
      this.RaisePropertyChanged(string.Empty);
    }
  }
}
