/*
 * Lists the attached USB devices, then opens device 0. It writes the nickname argument to the
 * device, prints what comes back, and then sends all eight values to the results server, whether
 * or not any USB call succeeded. Every USB call stores its result in the shared Status, which
 * Succeeded checks and reports. The program stops early only when arguments are missing.
 */
using System;
using System.Text;
using USBXpress_TestPanel;
using static USBXpress_TestPanel.SLUSBXpressDLL;

/// <summary>
/// Finds, opens and uses the USB device, then sends one record of results to the results server.
/// </summary>
class Example
{
    static int Main(string[] args)
    {
        // args[0] names the server, and args[1] to args[8] go to StartClient in that order; with
        // fewer than nine arguments it prints the usage line and returns 1.
        if (args.Length < 9)
        {
            Console.WriteLine("Example.exe SERVER NICKNAME DATE POWER PR LF_HF AM AGE STRESS");
            return 1;
        }

        uint devices = 0;
        Status = SI_GetNumDevices(ref devices);
        Succeeded("SI_GetNumDevices");
        Console.WriteLine("Devices found: {0}", devices);
        for (uint i = 0; i < devices; i++)
        {
            StringBuilder serial = new StringBuilder(SI_MAX_DEVICE_STRLEN);
            StringBuilder description = new StringBuilder(SI_MAX_DEVICE_STRLEN);
            Status = SI_GetProductString(i, serial, SI_RETURN_SERIAL_NUMBER);
            Succeeded("SI_GetProductString");
            Status = SI_GetProductString(i, description, SI_RETURN_DESCRIPTION);
            Succeeded("SI_GetProductString");
            Console.WriteLine("Device {0}: serial number {1}, description {2}", i, serial, description);
        }

        Status = SI_Open(0, ref hUSBDevice);
        if (Succeeded("SI_Open"))
        {
            byte[] sent = Encoding.ASCII.GetBytes(args[1]);
            // The read buffer is as long as what was sent, so at most that many bytes come back;
            // with "ivan" both are 4 bytes, and only the count actually read is printed.
            byte[] received = new byte[sent.Length];
            uint written = 0, read = 0;
            Status = SI_Write(hUSBDevice, sent, (uint)sent.Length, ref written, IntPtr.Zero);
            if (Succeeded("SI_Write"))
            {
                Status = SI_Read(hUSBDevice, received, (uint)received.Length, ref read, IntPtr.Zero);
                if (Succeeded("SI_Read"))
                    Console.WriteLine("Read back from the device: {0}", Encoding.ASCII.GetString(received, 0, (int)read));
            }
            Status = SI_Close(hUSBDevice);
            Succeeded("SI_Close");
        }

        SynchronousSocketClient.serverName = args[0];
        SynchronousSocketClient.StartClient(args[1], args[2], args[3], args[4], args[5], args[6], args[7], args[8]);
        return 0;
    }

    /// <summary>
    /// Only reports a failure and never stops the caller, so callers that ignore the result carry
    /// on regardless.
    /// </summary>
    static bool Succeeded(string call)
    {
        if (Status != SI_SUCCESS)
            Console.WriteLine("{0} failed with status {1}", call, Status);
        return Status == SI_SUCCESS;
    }
}
