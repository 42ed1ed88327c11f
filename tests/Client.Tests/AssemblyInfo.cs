using Xunit;

// The tests share the client's static state (configuration, service locator) and one stand-in server.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
