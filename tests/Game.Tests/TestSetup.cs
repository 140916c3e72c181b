using Xunit;

// The engine stand-in and the save state are global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
