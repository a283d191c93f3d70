// Stand-in for Unity Test Tools' IntegrationTest: records each result as "pass" or "fail: reason".
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
	public static readonly List<string> Results = new List<string>();

	public static void Pass() => Record("pass");

	public static void Fail(string reason) => Record("fail: " + reason);

	static void Record(string result)
	{
		Results.Add(result);
		Debug.Log("IntegrationTest " + result);
	}
}
