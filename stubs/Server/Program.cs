// Stands in for the game's servers: starts them in one process.
//   dotnet run --project stubs/Server -- --port 8765 [--static-data path/to/static-data.sql]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8765;
			string sql = Path.Combine(AppContext.BaseDirectory, "Data", "static-data.sql");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--static-data")
					sql = args[i + 1];
			}
			using (Server server = new Server(sql))
			{
				server.Start(port);
				Console.WriteLine("Server stand-in listening on http://127.0.0.1:" + port + "/");
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
		}
	}
}
