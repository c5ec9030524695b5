namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Adhoc is 2, for checks made outside the start or end of a route.
    /// </summary>
    public enum VehicleCheckPositionTypeEnum
    {
        StartOfRoute = 0,
        EndOfRoute = 1,
        Adhoc = 2,

        // Members the client's screens of other versions name.
        End = 3,
        EndRoute = 4,
        Start = 5,
        StartRoute = 6
    }
}
