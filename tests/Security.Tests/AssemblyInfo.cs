using Xunit;

// The tests share process state (console, environment, logging, the Samba server): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
