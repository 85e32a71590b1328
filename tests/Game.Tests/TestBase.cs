using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a fresh engine: the stand-ins share static state.
public abstract class TestBase
{
	protected TestBase()
	{
		EngineLoop.Reset();
	}
}
