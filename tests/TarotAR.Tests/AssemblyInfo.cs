using Xunit;

// The engine stand-in's player loop and scene are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
