namespace Tests.Integration
{
	/// <summary>
	/// BaseIntegrationTest should be used for Unity integration tests. Using this enforces some workflow concepts.
	/// </summary>
	public abstract class BaseIntegrationTest : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// In this method any test preparation should be done.
		/// </summary>
		protected abstract void Prepare();

		/// <summary>
		/// In this method every preparation should be finished. This is being checked after every frame.
		/// </summary>
		/// <returns>True if preparation is finished.</returns>
		protected abstract bool IsPreparationFinished();

		/// <summary>
		/// Test process should be started here.
		/// </summary>
		protected abstract void StartTest();

		/// <summary>
		/// If this method is true, the test has finished. This is being checked after every frame.
		/// </summary>
		protected abstract bool IsTestFinished();

		/// <summary>
		/// This is checked when the test is done to determine if the test has succeeded.
		/// </summary>
		/// <param name="reason">Specifies the reason why the test failed.</param>
		/// <returns>True if the test has succeeded.</returns>
		protected abstract bool HasTestSucceeded(out string reason);

		/// <summary>
		/// Gets the test process.
		/// </summary>
		/// <value>The process.</value>
		protected ServiceTestSteps Process { get; private set; }

		/// <summary>
		/// Unity destination method.
		/// </summary>
		protected virtual void Start()
		{
			// Set before Prepare so Update sees the Prepare step from the first frame.
			Process = ServiceTestSteps.Prepare;
			Prepare();
		}

		/// <summary>
		/// Unity destination method.
		/// </summary>
		protected virtual void Update()
		{
			// Moves through Prepare, Process and Done; Done matches no case, so nothing runs after
			// the test ends.
			switch (Process)
			{
				case ServiceTestSteps.Prepare:
					// Check if the test preparation has finished and start the test.
					if (IsPreparationFinished())
					{
						// Step changes before StartTest so the test is started only once.
						Process = ServiceTestSteps.Process;
						StartTest();
					}
					break;

				case ServiceTestSteps.Process:
					// Check if the test has finished.
					if (IsTestFinished())
					{
						// Set before FinishTest so the result is reported only once.
						Process = ServiceTestSteps.Done;
						FinishTest();
					}
					break;
			}
		}

		/// <summary>
		/// Finishes the test.
		/// </summary>
		protected virtual void FinishTest()
		{
			// failedReason is only meaningful when HasTestSucceeded returns false.
			string failedReason;
			if (HasTestSucceeded(out failedReason))
				IntegrationTest.Pass();
			else
				IntegrationTest.Fail(failedReason);
		}
	}
}
