using Xunit;

// The game keeps its singletons in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
