// Console host for the stand-in of the training machine's controller (PLC). Not the real device.
// Usage: dotnet run --project stubs/PlcStandIn -- [port]   (default 1217)
// Commands: calib <in> <out> | fault <bits> | quiet on|off | quit
namespace PlcStandIn;

internal static class Program
{
    private static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1217;
        using var plc = new PlcServer(port) { Log = Console.Out };
        plc.Start();
        Console.WriteLine($"PLC stand-in listening on 127.0.0.1:{plc.Port}");
        while (true)
        {
            string? line = Console.ReadLine();
            if (line == null) { Thread.Sleep(Timeout.Infinite); }
            string[] w = line!.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (w.Length > 0 ? w[0] : "")
                {
                    case "calib": plc.RunCalibration(int.Parse(w[1]), int.Parse(w[2])); Console.WriteLine("calibration started"); break;
                    case "fault": plc.SetFault(int.Parse(w[1])); Console.WriteLine($"fault = {plc.Fault}"); break;
                    case "quiet": plc.Silent = w[1] == "on"; Console.WriteLine($"silent = {plc.Silent}"); break;
                    case "quit": return 0;
                    case "": break;
                    default: Console.WriteLine("commands: calib <in> <out> | fault <bits> | quiet on|off | quit"); break;
                }
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
            {
                Console.WriteLine("bad arguments");
            }
        }
    }
}
