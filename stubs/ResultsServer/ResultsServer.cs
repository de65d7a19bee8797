// A small stand-in for the results server that SynchronousSocketClient.StartClient talks to.
// It listens on 127.0.0.1 port 1667 and serves one connection after another. Each connection
// carries 288-byte cmddata records (nine NUL-terminated ASCII fields of 32 bytes): for "setpar"
// it prints the eight values on one line and sends that line back; "quit" closes the connection.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

class ResultsServer
{
    static readonly string[] names = { "cmd", "nickname", "date", "power", "pr", "lf_hf", "am", "age", "stress" };

    static void Main()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 1667);
        listener.Start();
        Console.WriteLine("Results server listening on 127.0.0.1:1667");
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                byte[] record = new byte[288];
                while (ReadRecord(stream, record))
                {
                    string cmd = Field(record, 0);
                    if (cmd == "quit")
                        break;
                    if (cmd != "setpar")
                        continue;
                    string line = "";
                    for (int i = 1; i < names.Length; i++)
                        line += (i > 1 ? " " : "") + names[i] + "=" + Field(record, i);
                    Console.WriteLine(line);
                    byte[] reply = Encoding.ASCII.GetBytes(line + "\n");
                    stream.Write(reply, 0, reply.Length);
                }
            }
        }
    }

    static bool ReadRecord(NetworkStream stream, byte[] record)
    {
        int got = 0;
        while (got < record.Length)
        {
            int n = stream.Read(record, got, record.Length - got);
            if (n == 0)
                return false;
            got += n;
        }
        return true;
    }

    static string Field(byte[] record, int index)
    {
        return Encoding.ASCII.GetString(record, 32 * index, 32).Split('\0')[0];
    }
}
