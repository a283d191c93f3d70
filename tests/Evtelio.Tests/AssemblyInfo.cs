// The engine stand-in is one global, static world, so tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
