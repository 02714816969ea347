// Console host for the stand-in of the vendor's fitness cloud API; not the real service.
// Usage: dotnet run --project stubs/FitnessCloudServer -- [--port 5080 | 5080]
// It always binds 127.0.0.1. Default port 5080.
// Commands on stdin (what the phone app would do): approve <scanId> <userId> | expire <scanId> | quit
namespace FitnessCloudServer;

internal static class Program
{
    private static async Task<int> Main(string[] args)
    {
        int port = 5080;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[++i]); break;
                default: port = int.Parse(args[i]); break;
            }
        }
        await using var server = await CloudServer.StartAsync(port);
        server.Log = Console.WriteLine;
        Console.WriteLine($"Fitness cloud stand-in listening at {server.BaseUrl}");
        _ = Task.Run(() =>
        {
            while (Console.ReadLine() is { } line)
            {
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (w.FirstOrDefault())
                    {
                        case "approve": Console.WriteLine(server.ApproveScan(long.Parse(w[1]), int.Parse(w[2])) ? "approved" : "no such live scan id or user"); break;
                        case "expire": Console.WriteLine(server.ExpireScan(long.Parse(w[1])) ? "expired" : "no such scan id"); break;
                        case "quit": _ = server.StopAsync(); return;
                        case null: break;
                        default: Console.WriteLine("commands: approve <scanId> <userId> | expire <scanId> | quit"); break;
                    }
                }
                catch (Exception e) when (e is FormatException or IndexOutOfRangeException) { Console.WriteLine("bad arguments"); }
            }
        });
        await server.WaitForShutdownAsync();
        return 0;
    }
}
