// Stand-in for the training machine's controller (PLC), for tests and manual runs. Not the real device.
// It speaks the TCP frames of jobs-and-contracts.md 4.2: it sends a 19 x Int32 frame every 20 ms and
// reads the PC's 14 x Int32 command frames. Values are invented from the commanded settings.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace PlcStandIn;

public sealed class PlcServer : IDisposable
{
    public const int Header = 0x7F7F7F7F;
    public const int CommandBytes = 56;
    public const int FramesPerPhase = 25;
    public const int GapFrames = 5;
    private const double Dt = 0.02;

    private readonly TcpListener _listener;
    private readonly object _gate = new();
    private Thread? _acceptThread;
    private TcpClient? _client;
    private volatile bool _running;
    private int _generation;

    private int[]? _lastCommand;
    private int _commandCount, _fault;
    private bool _training;
    private int _mode = 100, _rep, _frame, _pos;
    private double _energyIn, _energyOut, _prevForce;
    private int _calStep, _calCount, _calIn, _calOut;

    public PlcServer(int port = 0) => _listener = new TcpListener(IPAddress.Loopback, port);

    /// <summary>The listening port (the real one after Start when constructed with 0).</summary>
    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;
    /// <summary>When true no frames are sent, but the socket stays open.</summary>
    public bool Silent { get; set; }
    /// <summary>Optional status output (the console host sets Console.Out).</summary>
    public TextWriter? Log { get; set; }
    /// <summary>Copy of the last 14-value command frame received, or null before the first one.</summary>
    public int[]? LastCommand { get { lock (_gate) return (int[]?)_lastCommand?.Clone(); } }
    public int CommandCount { get { lock (_gate) return _commandCount; } }
    public int Fault { get { lock (_gate) return _fault; } }
    /// <summary>0 when no calibration handshake is running, else its step 1..5.</summary>
    public int CalibrationStep { get { lock (_gate) return _calStep; } }
    /// <summary>Number of client connections accepted so far.</summary>
    public int ConnectionCount => Volatile.Read(ref _generation);

    public void Start()
    {
        _listener.Start();
        _running = true;
        _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "PlcStandIn accept" };
        _acceptThread.Start();
    }

    public void Stop()
    {
        if (!_running) return;
        _running = false;
        _listener.Stop();
        _client?.Close();
        _acceptThread?.Join();
    }

    public void Dispose() => Stop();

    /// <summary>Raises fault bits in D2 (0 clears them).</summary>
    public void SetFault(int bits) { lock (_gate) _fault = bits; }

    /// <summary>Runs the start-position calibration handshake; D18 carries inPos*10, then outPos*10.</summary>
    public void RunCalibration(int inPos, int outPos)
    {
        lock (_gate) { _calIn = inPos; _calOut = outPos; _calStep = 1; _calCount = 0; }
    }

    private void AcceptLoop()
    {
        while (_running)
        {
            TcpClient c;
            try { c = _listener.AcceptTcpClient(); }
            catch (Exception) { break; }
            c.NoDelay = true;
            var old = _client;
            _client = c;
            int gen = Interlocked.Increment(ref _generation);
            old?.Close();
            Say($"client connected from {c.Client.RemoteEndPoint}");
            new Thread(() => Serve(c, gen)) { IsBackground = true, Name = "PlcStandIn session" }.Start();
        }
    }

    private void Serve(TcpClient c, int gen)
    {
        var buf = new byte[4096];
        int have = 0;
        var clock = Stopwatch.StartNew();
        long next = 0;
        try
        {
            var stream = c.GetStream();
            while (_running && gen == Volatile.Read(ref _generation))
            {
                if (c.Client.Poll(0, SelectMode.SelectRead) && c.Available == 0) break; // peer closed
                while (c.Available > 0)
                {
                    int n = stream.Read(buf, have, Math.Min(c.Available, buf.Length - have));
                    if (n <= 0) break;
                    have += n;
                    int used = 0;
                    for (; have - used >= CommandBytes; used += CommandBytes)
                    {
                        var cmd = new int[CommandBytes / 4];
                        for (int i = 0; i < cmd.Length; i++) cmd[i] = BitConverter.ToInt32(buf, used + 4 * i);
                        lock (_gate) { _lastCommand = cmd; _commandCount++; }
                    }
                    Buffer.BlockCopy(buf, used, buf, 0, have - used);
                    have -= used;
                }
                if (!Silent)
                {
                    int[] frame;
                    lock (_gate) frame = NextFrame();
                    var bytes = new byte[frame.Length * 4];
                    for (int i = 0; i < frame.Length; i++) BitConverter.TryWriteBytes(bytes.AsSpan(4 * i), frame[i]);
                    stream.Write(bytes, 0, bytes.Length);
                }
                next += 20;
                long wait = next - clock.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait); else next = clock.ElapsedMilliseconds;
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException or InvalidOperationException) { }
        c.Close();
        Say("client disconnected");
    }

    /// <summary>Builds the next 19-value frame from the last command; called under _gate every 20 ms.</summary>
    private int[] NextFrame()
    {
        var cmd = _lastCommand ?? new int[CommandBytes / 4];
        int bits = cmd[1], mode = _lastCommand == null ? 100 : cmd[7];
        bool train = (bits & 1) != 0 && mode < 100;
        if (train && (!_training || mode != _mode))
        {
            _rep = 0; _frame = 0; _energyIn = _energyOut = 0;
            Say($"training start, mode {mode}");
        }
        _training = train;
        _mode = mode;

        var f = new int[19];
        f[0] = Header;
        f[2] = _fault;
        f[7] = mode;
        if (train) Simulate(f, cmd);
        if ((bits & (1 << 11)) != 0) f[1] |= 1 << 13; // SetOrig -> OrigSetFinished
        if ((bits & (1 << 12)) != 0) f[1] |= 1 << 14; // SetMotorOrig -> MotorOrigSetFinished
        Calibrate(f, bits);
        f[18] = _pos;
        return f;
    }

    /// <summary>One frame of a repetition: concentric frames, eccentric frames, then a few idle frames.</summary>
    private void Simulate(int[] f, int[] cmd)
    {
        f[14] = _rep;
        int phase = _frame / FramesPerPhase; // 0 concentric, 1 eccentric, 2 gap
        if (phase < 2)
        {
            int i = _frame % FramesPerPhase;
            double t = (i + 1.0) / FramesPerPhase;
            double kg = Math.Max(1, cmd[3 + phase]) / 10.0;   // D3/D4 strength, taken as 0.1 kg units
            double v = Math.Max(1, cmd[5 + phase]) / 10.0;    // D5/D6 speed, taken as 0.1 m/s units
            double stroke = Math.Max(1, cmd[5]) / 10.0 * FramesPerPhase * Dt; // m, set by the concentric speed
            double x = stroke * (1 - Math.Cos(Math.PI * t)) / 2;
            if (phase == 1) x = stroke - x;
            double speed = v * Math.PI / 2 * Math.Sin(Math.PI * t);           // m/s, averages v
            double force = kg * 9.8 * (1 + 0.2 * Math.Sin(Math.PI * t));      // N
            if (i == 0) _prevForce = kg * 9.8;
            double rfd = (force - _prevForce) / Dt;                           // N/s
            _prevForce = force;
            double power = force * speed;                                     // W
            if (phase == 0) _energyIn += power * Dt; else _energyOut += power * Dt;

            f[1] = phase == 0 ? 1 : 2;
            f[3] = _pos = (int)Math.Round(x * 10000);  // PC: D3 * 0.1 / 1000 = m
            f[4] = (int)Math.Round(speed * 10000);     // PC: D4 * 0.1 / 1000 = m/s
            f[6] = (int)Math.Round(power * 10);        // PC: D6 * 0.1 = W
            f[8 + phase] = (i + 1) * 2;                // PC: D * 10 / 1000 = s
            f[12] = (int)Math.Round(_energyIn * 10);   // PC: |D * 0.1|
            f[13] = (int)Math.Round(_energyOut * 10);
            f[15 + 2 * phase] = (int)Math.Round(force * 10); // PC: D * 0.1 / 9.8 = kg
            f[16] = (int)Math.Round(rfd * 10);         // PC: |D16 * 0.1|
        }
        if (++_frame == 2 * FramesPerPhase + GapFrames)
        {
            _frame = 0; _rep++; _energyIn = _energyOut = 0;
            Say($"repetition {_rep} done");
        }
    }

    /// <summary>Calibration handshake; steps advance on the PC's StartInEnd (b8) / StartOutEnd (b9) bits.</summary>
    private void Calibrate(int[] f, int bits)
    {
        bool inAck = (bits & (1 << 8)) != 0, outAck = (bits & (1 << 9)) != 0;
        switch (_calStep)
        {
            case 1: // SetStartIn
                f[1] |= 1 << 8; _pos = _calIn * 10;
                if (++_calCount >= 10) Advance();
                break;
            case 2: // SetStartIn + SetStartInEnd until the PC acknowledges with its b8
                f[1] |= (1 << 8) | (1 << 10); _pos = _calIn * 10;
                if (inAck) Advance();
                break;
            case 3: // SetStartOut
                f[1] |= 1 << 9; _pos = _calOut * 10;
                if (++_calCount >= 10) Advance();
                break;
            case 4: // SetStartOut + SetStartOutEnd until the PC acknowledges with its b9
                f[1] |= (1 << 9) | (1 << 11); _pos = _calOut * 10;
                if (outAck) Advance();
                break;
            case 5: // all four clear until the PC clears its b8 and b9
                if (!inAck && !outAck) { _calStep = 0; Say("calibration done"); }
                break;
        }
    }

    private void Advance()
    {
        _calStep++; _calCount = 0;
        Say($"calibration step {_calStep}");
    }

    private void Say(string s) => Log?.WriteLine(s);
}
