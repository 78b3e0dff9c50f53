using Xunit;

// The tests share process-wide state of the program (Flurl's global settings, Configuration.AppVersion,
// Ioc.Default, the messenger), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
