/*
 * Tests the proxy against the in-process server, where xUnit builds a new instance for every test.
 * The constructor therefore gives each test a fresh proxy that is logged in as "ana" on a server
 * listening on its own port. DropConnection restarts that server on the same port, so the proxy's
 * session is lost while the provider rows stay, since they are held statically for the life of the
 * process. SlowServerLog replaces Console.Out to catch the server's per-call log lines. This
 * stalls one call past a shortened proxy timeout and counts whether the proxy sent it again.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Threading;
using AppServer;
using AppServerClient;
using Xunit;

// Each test drives AppServerProxy as the COM caller does, against the stand-in server opened
// in-process on a free loopback port.
public class AppServerProxyTests : IDisposable
{
    readonly int port;
    ServiceHost host;
    readonly AppServerProxy proxy = new AppServerProxy();
    object dataOut, ownerData;
    string error;

    public AppServerProxyTests()
    {
        // Port 0 makes the OS pick a free loopback port; the listener is stopped right away so the
        // server can bind that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = AppServerStub.Open(port);
        // Every test starts from this login, so dataOut and error already hold its answer when the
        // test body runs.
        LogIn();
    }

    void LogIn()
    {
        proxy.Set_Appserver("127.0.0.1", port.ToString());
        Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
    }

    // Mono's Abort leaves the listener's accept loop running, which then fails on the stopped
    // socket and ends the process; closing the listeners first stops that loop.
    public void Dispose()
    {
        foreach (ChannelDispatcherBase dispatcher in host.ChannelDispatchers)
            dispatcher.Listener.Close();
        host.Abort();
    }

    /// <summary>
    /// Closing the host and reopening it on the same port breaks the proxy's sessionful channel;
    /// the new server session has an empty user and company until someone logs in again.
    /// </summary>
    void DropConnection()
    {
        Dispose();
        host = AppServerStub.Open(port);
    }

    // Holds the server's first call of one operation longer than the proxy's channel waits, and
    // counts how often the server received that operation; the server prints a line for each call.
    class SlowServerLog : TextWriter
    {
        /// <summary>
        /// The trailing "(" makes the match exact on the operation name, since the server logs e.g.
        /// "EjecutarSQL(SELECT 1, 1)".
        /// </summary>
        readonly string operation;
        readonly ManualResetEventSlim released = new ManualResetEventSlim();
        /// <summary>
        /// Incremented with Interlocked because server calls can log from different threads.
        /// </summary>
        public int Received;

        public SlowServerLog(string operation) { this.operation = operation + "("; }

        public override Encoding Encoding { get { return Encoding.UTF8; } }

        public override void WriteLine(string line)
        {
            // Only the first matching line blocks, for up to 3 seconds, which is longer than the
            // 1-second timeout set below. A resent call is counted without blocking, and Release
            // ends the wait early.
            if (line.StartsWith(operation) && Interlocked.Increment(ref Received) == 1)
                released.Wait(TimeSpan.FromSeconds(3));
        }

        public void Release() { released.Set(); }
    }

    int ServerCallsWhenTheProxyTimesOut(string operation, Action call)
    {
        // Reads the proxy's private field "com" by reflection, so renaming that field breaks these
        // tests; the channel is shortened to a 1-second OperationTimeout.
        object channel = typeof(AppServerProxy).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
        ((IContextChannel)channel).OperationTimeout = TimeSpan.FromSeconds(1);
        SlowServerLog log = new SlowServerLog(operation);
        TextWriter console = Console.Out;
        // The server runs in this process and logs with Console.WriteLine, so swapping Console.Out
        // routes its log lines into SlowServerLog.
        Console.SetOut(log);
        try
        {
            Assert.Throws<COMException>(call);
        }
        finally
        {
            // Releasing before restoring the console lets the stalled server thread finish; the
            // returned count, e.g. 1, means the proxy did not resend.
            log.Release();
            Console.SetOut(console);
        }
        return log.Received;
    }

    [Fact]
    public void ConnectAndLogIn()
    {
        Assert.Equal(new object[] { "user", "ana" }, dataOut);
        Assert.Equal("", error);
        // An empty password gives return code 1 with the error text instead of an exception.
        Assert.Equal(1, proxy.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
        Assert.Equal("User and password are required", error);
    }

    [Fact]
    public void ProviderData()
    {
        int errorCount, recsOut;
        object rows = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
        // The server returns null here; the proxy is expected to hand DBNull.Value to the caller.
        Assert.Equal(DBNull.Value, proxy.AS_ApplyUpdates("Data", rows, 0, out errorCount, ref ownerData));
        Assert.Equal(0, errorCount);

        object parameters = DBNull.Value;
        // A DBNull.Value Params goes in and comes back by ref as ""; the rows compare element by
        // element.
        Assert.Equal(rows, proxy.AS_GetRecords("Data", -1, out recsOut, 0, null, ref parameters, ref ownerData));
        Assert.Equal(2, recsOut);
        Assert.Equal("", parameters);
        Assert.Equal(new object[] { "" }, proxy.AS_GetParams("Data", ref ownerData));

        // The server answers {provider, RequestType, Row}, so the arguments 7 and 3 come back as
        // 3, 7.
        Assert.Equal(new object[] { "Data", 3, 7 }, proxy.AS_RowRequest("Data", 7, 3, ref ownerData));
        Assert.Equal(new object[] { "Data", new object[] { "" } }, proxy.AS_DataRequest("Data", DBNull.Value));
        // Contains rather than an exact list, because providers written by other tests stay on the
        // shared server.
        Assert.Contains("Data", ((string)proxy.AS_GetProviderNames()).Split(','));

        parameters = new object[] { 1, 2 };
        proxy.AS_Execute("Data", "BORRAR", ref parameters, ref ownerData);
        Assert.Equal("Data: BORRAR", ownerData);
        // AS_Execute stored the new Params for "Data", so AS_GetParams now returns {1, 2}.
        Assert.Equal(parameters, proxy.AS_GetParams("Data", ref ownerData));

        // The server may have applied an update whose answer timed out, so it is not sent again.
        Assert.Equal(1, ServerCallsWhenTheProxyTimesOut("AS_ApplyUpdates", () => proxy.AS_ApplyUpdates("Slow", rows, 0, out errorCount, ref ownerData)));
    }

    [Fact]
    public void OtherServerCalls()
    {
        // Sets the session's company, which later shows up as the third element of Generic's
        // answer and as the prefix of the program path.
        proxy.AsignaEmpresa(new object[] { "E01" });
        Assert.Equal(1, proxy.Generic(new object[] { "x" }, out dataOut));
        Assert.Equal(new object[] { "Generic", "ana", "E01", new object[] { "x" } }, dataOut);
        // The server runs in the same process, so its date must be within a minute of the local
        // clock.
        Assert.True((DateTime.Now - proxy.BuscarFechaServidor()).Duration() < TimeSpan.FromMinutes(1));
        proxy.ActualizarSalidas("NOM001");
        proxy.BuscarPathProgramaArreglo(new object[] { "NOM001" }, "p=1", "A", "ana", out dataOut);
        Assert.Equal(new object[] { "E01/A/ana/NOM001?p=1" }, dataOut);
        Assert.Equal(2, proxy.GenerarRMT(new object[] { 1, 2 }));
    }

    [Fact]
    public void EjecutarSQL()
    {
        object[] sql = { "SELECT 1 FROM DUAL WHERE :A = 1", 1 };
        Assert.Equal(0, proxy.EjecutarSQL(sql, out dataOut, out error));
        // The company is "" because this instance never called AsignaEmpresa.
        Assert.Equal(new object[] { "EjecutarSQL", "ana", "", sql }, dataOut);
        Assert.Equal("", error);
        Assert.Equal(1, ServerCallsWhenTheProxyTimesOut("EjecutarSQL", () => proxy.EjecutarSQL(sql, out dataOut, out error)));
    }

    [Fact]
    public void ProcesarProgresoSimulacion()
    {
        object[] input = { "NOM001", 5 };
        Assert.Equal(0, proxy.Procesar(input, out dataOut, out error));
        Assert.Equal(new object[] { "Procesar", "ana", "", input }, dataOut);
        Assert.Equal(0, proxy.Progreso(input, out dataOut, out error));
        Assert.Equal(new object[] { "Progreso", "ana", "", input }, dataOut);
        Assert.Equal(0, proxy.Simulacion(input, out dataOut, out error));
        Assert.Equal(new object[] { "Simulacion", "ana", "", input }, dataOut);
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        proxy.Dispose();
        // Once disposed, the proxy turns calls on the closed channel into COMException.
        Assert.Throws<COMException>(() => proxy.BuscarFechaServidor());
    }

    [Fact]
    public void ServerFaultsBecomeCOMExceptionWithTheServerMessage()
    {
        object parameters = DBNull.Value;
        int recsOut;
        // The server's FaultException text is expected to become the COMException's Message
        // unchanged.
        Assert.Equal("Unknown provider: None", Assert.Throws<COMException>(() => proxy.AS_GetRecords("None", -1, out recsOut, 0, "", ref parameters, ref ownerData)).Message);
        Assert.Equal("EjecutarSQL needs an SQL text", Assert.Throws<COMException>(() => proxy.EjecutarSQL(new object[] { "" }, out dataOut, out error)).Message);
    }

    [Fact]
    public void AfterTheConnectionDropsSomeCallsReconnectAndLogInAgain()
    {
        int errorCount, recsOut;
        object parameters = DBNull.Value;
        proxy.AS_ApplyUpdates("Retry", new object[] { new object[] { 1 } }, 0, out errorCount, ref ownerData);
        DropConnection();
        // The row written before the drop survives the restart, and AS_GetRecords reconnects by
        // itself to read it.
        Assert.Equal(new object[] { new object[] { 1 } }, proxy.AS_GetRecords("Retry", -1, out recsOut, 0, "", ref parameters, ref ownerData));
        DropConnection();
        // Mono shows the drop as a timeout, so EjecutarSQL reconnects and reports it without resending.
        Assert.Throws<COMException>(() => proxy.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        Assert.Equal(0, proxy.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        // "ana" at index 1 proves the proxy logged in again on reconnect, because a new server
        // session has an empty user.
        Assert.Equal("ana", ((object[])dataOut)[1]);
        DropConnection();
        Assert.Equal(0, proxy.Progreso(new object[] { 1 }, out dataOut, out error));
        Assert.Equal("ana", ((object[])dataOut)[1]);
    }

    [Fact]
    public void AfterTheConnectionDropsOtherCallsReportTheFailure()
    {
        // These calls only throw after a drop, so LogIn reconnects before the next round.
        Action[] thrown =
        {
            () => proxy.AS_Execute("Data", "", ref ownerData, ref ownerData),
            () => proxy.Generic(new object[] { 1 }, out dataOut),
            () => proxy.Simulacion(new object[] { 1 }, out dataOut, out error),
        };
        foreach (Action call in thrown)
        {
            DropConnection();
            Assert.Throws<COMException>(call);
            LogIn();
        }
        // Instead of throwing, these calls return 0, set dataOut to the integer 0 and fill error.
        Func<int>[] reported =
        {
            () => proxy.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error),
            () => proxy.Procesar(new object[] { 1 }, out dataOut, out error),
        };
        foreach (Func<int> call in reported)
        {
            DropConnection();
            Assert.Equal(0, call());
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
            LogIn();
        }
    }
}
