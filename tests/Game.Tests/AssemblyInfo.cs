using Xunit;

// The game keeps its singletons in statics and the engine stand-in has one scene, so tests that
// start the game run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
