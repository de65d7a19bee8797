/*
 * Packs eight result strings into a cmddata struct and sends its raw bytes over TCP to a
 * configured host on port 1667. StartClient converts each string to NUL-terminated ASCII and
 * copies it into a struct field via CopyToField. It sends the struct with command "setpar", prints
 * one reply, then rewrites only the command to "quit" and sends the struct again before shutting
 * down. All exceptions are caught and written to the console, so callers see no failure.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace USBXpress_TestPanel
{
    public class SynchronousSocketClient
    {
        /// <summary>
        /// The host name resolved by DNS in StartClient; because it is static and mutable, changing
        /// it redirects every later call.
        /// </summary>
        public static string serverName = "results-server.example";


        /// <summary>
        /// Marshal.SizeOf gives the unmanaged layout size; the struct is copied into a fresh
        /// unmanaged block, then copied back out as bytes. fDeleteOld is false because the block
        /// holds no prior structure.
        /// </summary>
        public static byte[] RawSerialize(object anything)
          {
              int rawsize = Marshal.SizeOf(anything);
              IntPtr buffer = Marshal.AllocHGlobal(rawsize);
              Marshal.StructureToPtr(anything, buffer, false);
              byte[] rawdatas = new byte[rawsize];
              Marshal.Copy(buffer, rawdatas, 0, rawsize);
              Marshal.FreeHGlobal(buffer);
              return rawdatas;
          }

        /// <summary>
        /// The capacity is read from the field's FixedBufferAttribute as Length × element size, or
        /// from the field type's size otherwise. The source is copied up to that capacity.
        /// </summary>
        private static unsafe void CopyToField(byte[] src, void* dest, string fieldName)
        {
            FieldInfo field = typeof(cmddata).GetField(fieldName,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            FixedBufferAttribute fixedBuffer = (FixedBufferAttribute)Attribute.GetCustomAttribute(field, typeof(FixedBufferAttribute));
            int capacity = fixedBuffer != null
                ? fixedBuffer.Length * Marshal.SizeOf(fixedBuffer.ElementType)
                : Marshal.SizeOf(field.FieldType);
            // For example, a 40-byte source into a 32-byte buffer copies 32 bytes.
            int count = Math.Min(src.Length, capacity);
            if (count > 0)
                Marshal.Copy(src, 0, new IntPtr(dest), count);
            // On truncation, the last byte is overwritten with 0 so the field still ends in a
            // terminator; in the example, byte 31 becomes 0.
            if (count < src.Length && capacity > 0)
                ((byte*)dest)[capacity - 1] = 0;
        }

        public static unsafe void StartClient(
        string nickname,
        string date,
        string pow,
        string pr,
        string lf_hf,
        string am,
        string age,
        string stress
        )
        {
            // Data buffer for incoming data.
            byte[] bytes = new byte[1024];
            cmddata test = new cmddata();

             // The appended NUL makes untruncated strings end with a terminator inside the fixed
             // buffers. ASCII encoding turns non-ASCII characters into '?'.
             byte[] ba = Encoding.ASCII.GetBytes("setpar" + (char)0x00);
             byte[] ba1 = Encoding.ASCII.GetBytes("quit" + (char)0x00);

            byte[] ba4 = Encoding.ASCII.GetBytes(nickname + (char)0x00);
            byte[] ba5 = Encoding.ASCII.GetBytes(date + (char)0x00);
            byte[] ba6 = Encoding.ASCII.GetBytes(pow + (char)0x00);
            byte[] ba7 = Encoding.ASCII.GetBytes(pr + (char)0x00);
            byte[] ba8 = Encoding.ASCII.GetBytes(lf_hf + (char)0x00);
            byte[] ba9 = Encoding.ASCII.GetBytes(am + (char)0x00);
            byte[] ba10 = Encoding.ASCII.GetBytes(age + (char)0x00);
            byte[] ba11 = Encoding.ASCII.GetBytes(stress + (char)0x00);




            // test is a local struct, so its fixed-buffer fields give raw pointers without a fixed
            // statement.
            CopyToField(ba, test.cmd, "cmd");
            CopyToField(ba4, test.nickname, "nickname");
            CopyToField(ba5, test.date, "date");
            CopyToField(ba6, test.power, "power");
            CopyToField(ba7, test.pr, "pr");
            CopyToField(ba8, test.lf_hf, "lf_hf");
            CopyToField(ba9, test.am, "am");
            CopyToField(ba10, test.age, "age");
            CopyToField(ba11, test.stress, "stress");


            // The struct is serialized only after every field is filled, so the first message
            // carries all values.
            byte[] assum = RawSerialize(test);

           try
           {
                IPEndPoint remoteEP;
                  // Uses the first address DNS returns.
                  remoteEP = new IPEndPoint(Dns.Resolve(serverName).AddressList[0],1667);

                // Create a TCP/IP  socket.
                Socket senderSock = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                   
                    // The inner try handles connect and transfer failures; the finally block
                    // closes the socket on every path.
                    try
                    {
                    // Connect to Remote EndPoint
                    senderSock.Connect(remoteEP);

                        Console.WriteLine("Socket connected to {0}",
                            senderSock.RemoteEndPoint.ToString());

                        int bytesSent = senderSock.Send(assum);

                        // Receive the response from the remote device.
                        int bytesRec = senderSock.Receive(bytes);
                        // Decodes only the bytesRec bytes that one Receive returned, at most 1024.
                        Console.WriteLine("Echoed test = {0}", Encoding.ASCII.GetString(bytes, 0, bytesRec));

                        // Only cmd changes, so the second message repeats all data fields. "quit"
                        // plus NUL covers 5 bytes; the old "setpar" bytes after position 4 remain
                        // but sit past the new terminator.
                        CopyToField(ba1, test.cmd, "cmd");
                        assum = RawSerialize(test);
                        bytesSent = senderSock.Send(assum);

                        // Shutdown ends both directions before the handle is released.
                        senderSock.Shutdown(SocketShutdown.Both);
                        senderSock.Close();
                    }
                    catch (ArgumentNullException ane)
                    {
                        Console.WriteLine("ArgumentNullException : {0}", ane.ToString());
                    }
                    catch (SocketException se)
                    {
                        Console.WriteLine("SocketException : {0}", se.ToString());

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Unexpected exception : {0}", e.ToString());
                    }
                    finally
                    {
                        senderSock.Close();
                    }

            }
            catch (Exception e)
            {
                // The outer catch covers failures before the inner try, such as DNS resolution and
                // socket creation.
                Console.WriteLine(e.ToString());
            }

        } // end StartClient
    }
}
