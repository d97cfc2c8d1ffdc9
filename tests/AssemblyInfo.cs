// The engine stand-in is one static player: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
