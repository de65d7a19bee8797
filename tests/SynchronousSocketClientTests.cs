/*
 * Plays the results server in-process to check what StartClient sends over TCP. Exchange listens
 * on loopback port 1667, runs StartClient on another task, reads one record, replies with a line,
 * then reads a second record. The tests check the 32-byte fields of both records, the truncation
 * of a long value, and a quiet failure when no server is listening.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using USBXpress_TestPanel;
using Xunit;

public class SynchronousSocketClientTests
{
    // Plays the results server for one StartClient call and returns the two records it read.
    static byte[][] Exchange(string nickname)
    {
        SynchronousSocketClient.serverName = "127.0.0.1";
        TcpListener listener = new TcpListener(IPAddress.Loopback, 1667);
        listener.Start();
        try
        {
            Task client = Task.Run(() => SynchronousSocketClient.StartClient(
                nickname, "2026-12-13", "1200", "72", "1.5", "40", "35", "150"));
            Task<TcpClient> accept = listener.AcceptTcpClientAsync();
            // Ten-second waits, here and in ReceiveTimeout, turn a stalled client into a failure
            // instead of a hang.
            Assert.True(accept.Wait(10000));
            using (TcpClient connection = accept.Result)
            {
                connection.ReceiveTimeout = 10000;
                NetworkStream stream = connection.GetStream();
                byte[] first = Read(stream);
                // StartClient is expected to read this reply before it sends its second record.
                stream.Write(Encoding.ASCII.GetBytes("ok\n"), 0, 3);
                byte[] second = Read(stream);
                Assert.True(client.Wait(10000));
                return new[] { first, second };
            }
        }
        finally
        {
            // Stopping the listener frees port 1667 for the next test, including the one that
            // needs nothing listening there.
            listener.Stop();
        }
    }

    static byte[] Read(NetworkStream stream)
    {
        byte[] record = new byte[288];
        for (int got = 0; got < record.Length; )
        {
            int n = stream.Read(record, got, record.Length - got);
            // TCP may deliver a record in pieces, so the loop reads until it has 288 bytes; a zero
            // read means the client closed early.
            Assert.NotEqual(0, n);
            got += n;
        }
        return record;
    }

    static string Field(byte[] record, int index)
    {
        return Encoding.ASCII.GetString(record, 32 * index, 32).Split('\0')[0];
    }

    [Fact]
    public void SendsSetparThenQuitWithTheEightValues()
    {
        byte[][] records = Exchange("ivan");

        string[] values = { "ivan", "2026-12-13", "1200", "72", "1.5", "40", "35", "150" };
        Assert.Equal("setpar", Field(records[0], 0));
        Assert.Equal("quit", Field(records[1], 0));
        for (int i = 0; i < values.Length; i++)
        {
            Assert.Equal(values[i], Field(records[0], i + 1));
            Assert.Equal(values[i], Field(records[1], i + 1));
        }
    }

    [Fact]
    public void LongNicknameKeeps31CharactersAndANul()
    {
        string nickname = new string('n', 40);

        byte[] record = Exchange(nickname)[0];

        // Forty characters become 31 at bytes 32 to 62, and byte 63 must stay NUL.
        Assert.Equal(new string('n', 31), Encoding.ASCII.GetString(record, 32, 31));
        Assert.Equal(0, record[63]);
    }

    [Fact]
    public void NoServerIsOnlyLoggedAndTheSocketIsClosed()
    {
        SynchronousSocketClient.serverName = "127.0.0.1";
        // Counts open descriptors through /proc, so this check works only on Linux; an unchanged
        // count shows the failed socket was closed.
        int openFiles = Directory.GetFiles("/proc/self/fd").Length;

        Assert.Null(Record.Exception(() => SynchronousSocketClient.StartClient(
            "ivan", "2026-12-13", "1200", "72", "1.5", "40", "35", "150")));
        Assert.Equal(openFiles, Directory.GetFiles("/proc/self/fd").Length);
    }
}
