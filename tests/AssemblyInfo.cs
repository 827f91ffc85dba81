using Xunit;

// The tests share the registry, the work folder and MsgWork's statics: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
