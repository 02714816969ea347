using Xunit;

// The program's models and protocol are singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
