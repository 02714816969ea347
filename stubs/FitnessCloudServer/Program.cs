// Console host for the stand-in of the vendor's fitness cloud API; not the real service.
// Usage: dotnet run --project stubs/FitnessCloudServer -- [--urls http://127.0.0.1:5080 | --port 5080 | 5080] [--seed file]
// It always binds 127.0.0.1 (only the port of --urls is used). Default port 5080.
// Commands on stdin (what the phone app would do): approve <scanId> <userId> | expire <scanId> | token <userId> | quit
namespace FitnessCloudServer;

internal static class Program
{
    private static async Task<int> Main(string[] args)
    {
        int port = 5080;
        string? seed = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--urls": port = new Uri(args[++i].Split(';')[0].Replace("*", "localhost").Replace("+", "localhost")).Port; break;
                case "--port": port = int.Parse(args[++i]); break;
                case "--seed": seed = args[++i]; break;
                default: port = int.Parse(args[i]); break;
            }
        }
        await using var server = await CloudServer.StartAsync(port, seed);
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
                        case "token": Console.WriteLine(server.IssueUserToken(int.Parse(w[1]))); break;
                        case "quit": _ = server.StopAsync(); return;
                        case null: break;
                        default: Console.WriteLine("commands: approve <scanId> <userId> | expire <scanId> | token <userId> | quit"); break;
                    }
                }
                catch (Exception e) when (e is FormatException or IndexOutOfRangeException) { Console.WriteLine("bad arguments"); }
            }
        });
        await server.WaitForShutdownAsync();
        return 0;
    }
}
