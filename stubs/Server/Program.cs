// Starts the stand-in for the NICT time service and the reverse geocoder the game calls
// (see StandInServer.cs). Usage: Server [PORT]   (default 8099; env TIME_OFFSET = seconds).
using System;
using System.Runtime.InteropServices;
using System.Threading;

static class Program
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
        StandInServer server = new StandInServer();
        string offset = Environment.GetEnvironmentVariable("TIME_OFFSET");
        if (!string.IsNullOrEmpty(offset)) server.OffsetSeconds = long.Parse(offset);
        ManualResetEventSlim stop = new ManualResetEventSlim();
        Action<PosixSignalContext> onSignal = ctx => { ctx.Cancel = true; stop.Set(); };
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
        using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
        {
            server.Start(port);
            Console.WriteLine("listening on 127.0.0.1:" + server.Port);
            stop.Wait();
        }
        server.Stop();
        Console.WriteLine("stopped");
        return 0;
    }
}
