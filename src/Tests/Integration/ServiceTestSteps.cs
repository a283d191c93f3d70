namespace Tests.Integration
{
	/// <summary>
	/// The steps a BaseIntegrationTest moves through.
	/// </summary>
	public enum ServiceTestSteps
	{
		Prepare,
		Process,
		Done
	}
}
