// The parts keep state in statics (EVVADEXClass.config), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
