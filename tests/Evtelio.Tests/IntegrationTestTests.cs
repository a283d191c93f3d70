/*
 * Checks BaseIntegrationTest's step order with a SampleTest whose readiness checks share one frame
 * counter: preparation reports finished on the second call and the test two calls later, at four.
 * Run resets the engine and the results list, adds the component, and runs ten frames, enough for
 * every step. Results are recorded as pass, or as fail followed by the reason.
 */
using System.Collections.Generic;
using Tests.Integration;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
	public class IntegrationTestTests
	{
		public class SampleTest : BaseIntegrationTest
		{
			public readonly List<string> Steps = new List<string>();
			public string FailReason;
			int frames;

			protected override void Prepare() => Steps.Add("Prepare");
			protected override bool IsPreparationFinished() => ++frames >= 2;
			protected override void StartTest() => Steps.Add("StartTest");
			protected override bool IsTestFinished() => ++frames >= 4;

			protected override bool HasTestSucceeded(out string reason)
			{
				reason = FailReason;
				// A null reason means success; any other text is reported as the failure reason.
				return FailReason == null;
			}
		}

		static SampleTest Run(string failReason)
		{
			Engine.Reset();
			IntegrationTest.Results.Clear();
			var test = new GameObject("Test").AddComponent<SampleTest>();
			test.FailReason = failReason;
			Engine.RunFrames(10);
			return test;
		}

		[Fact]
		public void PassingTestGoesThroughItsStepsAndPassesOnce()
		{
			var test = Run(null);
			Assert.Equal(new[] { "Prepare", "StartTest" }, test.Steps);
			Assert.Equal(new[] { "pass" }, IntegrationTest.Results);
		}

		[Fact]
		public void FailingTestReportsItsReason()
		{
			Run("no data");
			Assert.Equal(new[] { "fail: no data" }, IntegrationTest.Results);
		}
	}
}
