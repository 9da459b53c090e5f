using Xunit;

// The parts' tests share process-wide state (the settings store and its files, the licence host
// setting, AppProperties), so test classes run one after another, not in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
