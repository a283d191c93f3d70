// Stand-in for the app's backend: starts the content service on 127.0.0.1 at the given port.
using System;
using System.Threading;

namespace Backend
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("EVTELIO_API_KEY")))
			{
				Console.Error.WriteLine("EVTELIO_API_KEY is not set: the backend needs it to check the apikey tokens.");
				return 1;
			}
			using (var server = new BackendServer(port))
			{
				server.Start();
				Console.WriteLine("Backend listening on " + server.BaseUrl);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
