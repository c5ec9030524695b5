/*
 * Names the contexts in which an operator lookup is made, as a plain enum with values counted from
 * zero in declaration order. NonConformanceCreate is 0 and PackDetailCreate is 17, so Accountable,
 * the first later member, is 18. Any value persisted or sent as a number depends on this order, so
 * inserting a member earlier would shift every value after it.
 */
namespace SyvaVan.Common.Enums
{
    public enum OperatorLookupTypeEnum
    {
        NonConformanceCreate,
        NonConformanceSignOff,
        NonConformanceAccountable,
        RepairServiceSent,
        RepairServiceReturn,
        AlertCreate,
        AleryHistory,
        BatchHistory,
        WorkOrder,
        DespatchInvoice,
        TheatreOperator,
        TheatrePatientCreate,
        PackPriority,
        LockHistory,
        Decontamination,
        ScopeCheck,
        PackConcession,
        PackDetailCreate,

        // Members the client's screens of other versions name.
        Accountable,
        AccountableOperator,
        CSSD,
        CreatedBy,
        Creation,
        DespatchPerson,
        Epr20,
        Filling,
        ImplantsTheatreSurgeons,
        OperationBy,
        OperatorSuggested,
        PackLockHistory,
        ProcessEvent,
        Returner,
        Sender,
        SignOff,
        SignedOffBy,
        SterilisationOperators,
        SterilizingMachine,
        TheatreInstrument,
        Transporter,
        WASHER,
        Wash,
        WashAreaOperator
    }
}
