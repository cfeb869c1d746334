using Xunit;

// The engine's singletons and its worker thread allow one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
