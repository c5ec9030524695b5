/*
 * Rejects a machine note whose description is already used by another autoclave note, as a
 * FluentValidation property rule. MEF supplies the dispatcher service through the importing
 * constructor. Each validation sends one lookup by text and note type, then judges the result by
 * comparing Ids with the note under validation.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Client.Modules.ViewManagement.CustomValidation
{
    [Export(typeof (IAutoclaveNoteTextValidator))]
    public class AutoclaveNoteTextValidator : PropertyValidator, IAutoclaveNoteTextValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public AutoclaveNoteTextValidator(ISyncDispatcherService dispatcherService)
            : base("The entered text is already used")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // A parent context of any other type skips the check and passes, as does a null item
            // or an empty description.
            var parentContext = context.ParentContext as ValidationContext<MachineNoteFullDTO>;

            if (parentContext != null)
            {
                var item = parentContext.InstanceToValidate;

                if (item != null && !string.IsNullOrEmpty(item.Description))
                {
                    var response = _dispatcherService.DispatchRequest<GetMachineNoteByTextRequest, MachineNoteResponse>(
                        new GetMachineNoteByTextRequest
                        {
                            NoteText = item.Description,
                            MachineNoteType = MachineNoteTypeEnum.Autoclave
                        });

                    // Valid when no note matches, when the match is the note itself (same Id, so
                    // editing keeps its text), or when the match carries an empty Id; a different
                    // non-empty Id fails.
                    return response.Entity == null || response.Entity.Id == item.Id ||
                           response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }
    }
}
