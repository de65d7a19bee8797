using System.Runtime.InteropServices;

namespace USBXpress_TestPanel
{
    /// <summary>
    /// One record for the results server: nine NUL-terminated ASCII fields of 32 bytes, 288 bytes
    /// in all, in the order StartClient fills them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct cmddata
    {
        public fixed byte cmd[32];
        public fixed byte nickname[32];
        public fixed byte date[32];
        public fixed byte power[32];
        public fixed byte pr[32];
        public fixed byte lf_hf[32];
        public fixed byte am[32];
        public fixed byte age[32];
        public fixed byte stress[32];
    }
}
