using Xunit;

// The server stand-in keeps its answers and received requests in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
