namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values are explicit. Skipped, Abandoned and Cancelled are numbered 4 to 6.
    /// </summary>
    public enum JobStatusEnum
    {
        NotStarted = 0,
        Started = 1,
        Arrived = 2,
        Completed = 3,
        Skipped = 4,
        Abandoned = 5,
        Cancelled = 6,

        // Members the client's screens of other versions name.
        AllocatedToTransport = 7,
        DeliveredToCustomer = 8,
        Outstanding = 9,
        PickedUpByTransport = 10,
        TransportAccepted = 11
    }

    /// <summary>
    /// VehicleCheckStart = 0 is the value of an unset job type.
    /// </summary>
    public enum JobTypeEnum
    {
        VehicleCheckStart = 0,
        Break = 1,
        Stop = 2,
        VehicleCheckEnd = 3,
        Finish = 4,
        VehicleSwap = 5,

        // Members the client's screens of other versions name.
        Trolley = 6
    }
}
