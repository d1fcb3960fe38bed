using Xunit;

// The parts keep their settings and connections in statics, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
