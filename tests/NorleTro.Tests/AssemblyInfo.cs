// Forms keeps static state (Application.Current, DependencyService): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
