/*
 * Runs the KBpMzMod client against the in-process stub server over net.tcp, each test with its own
 * host on a free loopback port. Most tests log in first, because the server refuses every call but
 * ProgramLogin on a session that has not logged in. The server's rows, exits and statements are
 * static and shared by all tests in the process, so each test writes to its own provider name.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBpMzModBD;
using Xunit;

public class KBpMzModTests : IDisposable
{
    readonly int port;
    ServiceHost host;
    readonly KBpMzMod mod = new KBpMzMod();

    public KBpMzModTests()
    {
        // Port 0 lets the OS pick a free port; the listener is stopped so the host can take that
        // port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = AppServer.KBpMzModWCF.Open(port);
        mod.Set_Appserver("localhost", port.ToString());
    }

    public void Dispose()
    {
        host.Abort();
    }

    void Login()
    {
        object dataOut;
        string error;
        Assert.Equal(0, mod.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
    }

    /// <summary>
    /// Closing the host ends the client's logged-in session, but the static state of KBpMzModWCF
    /// carries over into the reopened host.
    /// </summary>
    void Restart()
    {
        host.Close();
        host = AppServer.KBpMzModWCF.Open(port);
    }

    [Fact]
    public void LoginReturnsUserOrServerError()
    {
        object dataOut;
        string error;
        // The server's own error text is expected back unchanged in error.
        Assert.Equal(1, mod.ProgramLogin(new object[] { "" }, out dataOut, out error));
        Assert.Equal("No user given", error);
        Assert.Equal(0, mod.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
        Assert.Equal(new object[] { "ana" }, (object[])dataOut);
    }

    [Fact]
    public void AppliedRowsComeBackFromGetRecords()
    {
        Login();
        int errors, recsOut;
        object owner = null, parameters = DBNull.Value;
        // The server returns null here; the client is expected to hand it back as DBNull.Value.
        Assert.Equal(DBNull.Value, mod.AS_ApplyUpdates("Records", "row 1", 0, out errors, ref owner));
        mod.AS_ApplyUpdates("Records", "row 2", 0, out errors, ref owner);
        // The server joins all rows with \n, so two applies give "row 1\nrow 2" and recsOut 2.
        Assert.Equal("row 1\nrow 2", mod.AS_GetRecords("Records", -1, out recsOut, 0, null, ref parameters, ref owner));
        Assert.Equal(2, recsOut);
        // parameters went in as DBNull.Value and is expected back as an empty string.
        Assert.Equal("", parameters);
    }

    [Fact]
    public void ProviderNamesAndParams()
    {
        Login();
        int errors;
        object owner = null;
        mod.AS_ApplyUpdates("Metadata", "row", 0, out errors, ref owner);
        Assert.Contains("Metadata", ((string)mod.AS_GetProviderNames()).Split(','));
        // AS_GetParams gives the provider's row count; 1 holds only because no other test writes
        // to Metadata.
        Assert.Equal(1, mod.AS_GetParams("Metadata", ref owner));
    }

    [Fact]
    public void DataRequestRowRequestAndExecute()
    {
        Login();
        object owner = null, parameters = null;
        int recsOut;
        Assert.Equal("", mod.AS_DataRequest("Requests", DBNull.Value));
        Assert.Equal("a,b", mod.AS_DataRequest("Requests", new object[] { "a", "b" }));
        Assert.Equal("row", mod.AS_RowRequest("Requests", "row", 0, ref owner));
        // AS_Execute stores the command as a row, so it is what AS_GetRecords reads back.
        mod.AS_Execute("Requests", "command", ref parameters, ref owner);
        Assert.Equal("command", mod.AS_GetRecords("Requests", -1, out recsOut, 0, "", ref parameters, ref owner));
    }

    [Fact]
    public void GenericSendsNullAndArrays()
    {
        Login();
        object dataOut;
        // The server echoes its input and returns its length, so 1 and { "" } show DBNull.Value
        // was sent as one empty string.
        Assert.Equal(1, mod.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, (object[])dataOut);
        Assert.Equal(2, mod.Generic(new object[] { "a", 1 }, out dataOut));
        Assert.Equal(new object[] { "a", 1 }, (object[])dataOut);
    }

    [Fact]
    public void ServerDateAndExits()
    {
        Login();
        Assert.InRange(mod.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        mod.ActualizarSalidas("PROG01");
        // Contains rather than Equal, since Exits keeps entries from other tests.
        Assert.Contains("PROG01", AppServer.KBpMzModWCF.Exits);
    }

    [Fact]
    public void ProgramPathsAndRmt()
    {
        Login();
        object dataOut;
        mod.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "", "", "ana", out dataOut);
        Assert.Equal(new object[] { "ana/p1", "ana/p2" }, (object[])dataOut);
        Assert.Equal(3, mod.GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void SqlRunsForTheCompany()
    {
        Login();
        object dataOut;
        string error;
        mod.AsignaEmpresa(new object[] { "ACME" });
        // The reply pairs the statement with the company set earlier in this session.
        Assert.Equal(0, mod.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "select 1", "ACME" }, (object[])dataOut);
        Assert.Equal(1, mod.EjecutarSQL(new object[] { "" }, out dataOut, out error));
        Assert.Equal("No statement given", error);
    }

    [Fact]
    public void CallBeforeLoginRaisesServerFault()
    {
        object dataOut;
        // Without Login, the server's FaultException is expected to surface as a COMException with
        // the same message.
        COMException ex = Assert.Throws<COMException>(() => mod.Generic(DBNull.Value, out dataOut));
        Assert.Equal("The session has not logged in", ex.Message);
    }

    [Fact]
    public void ReconnectsAndLogsInAgainAfterRestart()
    {
        Login();
        int errors, recsOut;
        object owner = null, parameters = DBNull.Value, dataOut;
        string error;
        mod.AS_ApplyUpdates("Reconnect", "kept", 0, out errors, ref owner);
        mod.AsignaEmpresa(new object[] { "ACME" });
        // The rows survive because Rows is static; reading them needs a new logged-in session,
        // since the old one ended with the host.
        Restart();
        Assert.Equal("kept", mod.AS_GetRecords("Reconnect", -1, out recsOut, 0, "", ref parameters, ref owner));
        Restart();
        // After the second restart the first call is expected to fail and the next to run.
        Assert.Throws<COMException>(() => mod.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(0, mod.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        // A new session: the company of the old one is gone.
        Assert.Equal(new object[] { "select 1", null }, (object[])dataOut);
    }

    [Fact]
    public void SqlIsNotRunAgainWhenTheConnectionDropsAfterIt()
    {
        Login();
        object dataOut;
        string error;
        // The server then records the statement, clears the flag and aborts the channel before
        // replying.
        AppServer.KBpMzModWCF.DropAfterStatement = true;
        Assert.Throws<COMException>(() => mod.EjecutarSQL(new object[] { "insert once" }, out dataOut, out error));
        // Exactly one entry shows the client did not send the statement again after the drop.
        Assert.Single(AppServer.KBpMzModWCF.Statements, "insert once");
        Assert.Equal(0, mod.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
    }

    [Fact]
    public void CallWithoutReconnectRaisesInactivityAfterRestart()
    {
        Login();
        Restart();
        // Unlike AS_GetRecords after a restart, this call is expected to fail with this message.
        COMException ex = Assert.Throws<COMException>(() => mod.BuscarFechaServidor());
        Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
    }

    [Fact]
    public void CallAfterDisposeRaisesComException()
    {
        Login();
        mod.Dispose();
        Assert.Throws<COMException>(() => mod.BuscarFechaServidor());
    }
}
