using Xunit;

// The parsers, the lever-arm store, the INS statistics and the unit clock are static, so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
