/*
 * Exposes the native SiUSBXp.dll API to C# through P/Invoke declarations, alongside byte constants
 * for its status codes, string-query flags, receive-queue states, GPIO masks and part numbers.
 * Each native function returns an int status that is compared against the SI_* codes. SI_Open
 * writes a device handle into its ref argument, and most later calls take that IntPtr as their
 * first parameter until SI_Close releases it. Device counting, string queries, timeouts and
 * version queries take no handle.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace USBXpress_TestPanel
{
    public class SLUSBXpressDLL
    {

        #region   Constants
        /// <summary>
        /// Status codes returned by every native function as int; these byte constants widen to int
        /// for comparison. Errors run from 0x01 to 0x0F, except SI_DEVICE_NOT_FOUND, which is 0xFF.
        /// </summary>
        public const byte SI_SUCCESS = 0x00;
        public const byte SI_DEVICE_NOT_FOUND = 0xFF;
        public const byte SI_INVALID_HANDLE = 0x01;
        public const byte SI_READ_ERROR = 0x02;
        public const byte SI_RX_QUEUE_NOT_READY = 0x03;
        public const byte SI_WRITE_ERROR = 0x04;
        public const byte SI_RESET_ERROR = 0x05;
        public const byte SI_INVALID_PARAMETER = 0x06;
        public const byte SI_INVALID_REQUEST_LENGTH = 0x07;
        public const byte SI_DEVICE_IO_FAILED = 0x08;
        public const byte SI_INVALID_BAUDRATE = 0x09;
        public const byte SI_FUNCTION_NOT_SUPPORTED = 0x0A;
        public const byte SI_GLOBAL_DATA_ERROR = 0x0B;
        public const byte SI_SYSTEM_ERROR_CODE = 0x0C;
        public const byte SI_READ_TIMED_OUT = 0x0D;
        public const byte SI_WRITE_TIMED_OUT = 0x0E;
        public const byte SI_IO_PENDING = 0x0F;

        /// <summary>
        /// Values for the dwFlags argument of SI_GetProductString, choosing which string is
        /// returned for a device index.
        /// </summary>
        public const byte SI_RETURN_SERIAL_NUMBER = 0x00;
        public const byte SI_RETURN_DESCRIPTION = 0x01;
        public const byte SI_RETURN_LINK_NAME = 0x02;
        public const byte SI_RETURN_VID = 0x03;
        public const byte SI_RETURN_PID = 0x04;

        /// <summary>
        /// Queue states written by SI_CheckRXQueue into lpdwQueueStatus. SI_RX_NO_OVERRUN and
        /// SI_RX_EMPTY share 0x00, so a zero status means both.
        /// </summary>
        public const byte SI_RX_NO_OVERRUN = 0x00;
        public const byte SI_RX_EMPTY = 0x00;
        public const byte SI_RX_OVERRUN = 0x01;
        public const byte SI_RX_READY = 0x02;

        /// <summary>
        /// Limits on device string length and per-call transfer sizes; reads may be up to 64 * 1024
        /// = 65536 bytes, writes up to 4096.
        /// </summary>
        public const int SI_MAX_DEVICE_STRLEN = 256;
        public const int SI_MAX_READ_SIZE = 64 * 1024;
        public const int SI_MAX_WRITE_SIZE = 4096;

        public const byte SI_HELD_INACTIVE = 0x00;
        public const byte SI_HELD_ACTIVE = 0x01;

        /// <summary>
        /// Several of these codes share a value, e.g. SI_FIRMWARE_CONTROLLED and
        /// SI_RECEIVE_FLOW_CONTROL are both 0x02.
        /// </summary>
        public const byte SI_FIRMWARE_CONTROLLED = 0x02;
        public const byte SI_RECEIVE_FLOW_CONTROL = 0x02;
        public const byte SI_TRANSMIT_ACTIVE_SIGNAL = 0x03;
        public const byte SI_STATUS_INPUT = 0x00;
        public const byte SI_HANDSHAKE_LINE = 0x01;
        /// <summary>
        /// Single-bit GPIO masks with values 1, 2, 4 and 8; combine them with | for the latch mask
        /// and value, e.g. SI_GPIO_0 | SI_GPIO_2 = 5.
        /// </summary>
        public const byte SI_GPIO_0 = 1 << 0;
        public const byte SI_GPIO_1 = 1 << 1;
        public const byte SI_GPIO_2 = 1 << 2;
        public const byte SI_GPIO_3 = 1 << 3;
        /// <summary>
        /// Part numbers as reported through SI_GetPartNumber's ref byte.
        /// </summary>
        public const byte SI_CP2101_VERSION = 0x01;
        public const byte SI_CP2102_VERSION = 0x02;
        public const byte SI_CP2103_VERSION = 0x03;
        public const byte SI_CP2104_VERSION = 0x04;

        #endregion

        /// <summary>
        /// Static, so a single status value and handle slot are shared by all code in the process.
        /// </summary>
        public static int Status;
        public static IntPtr hUSBDevice;

        /// <summary>
        /// The device count is written into the ref argument; the function's return value is only a
        /// status.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetNumDevices")]
        public static extern int SI_GetNumDevices(
            ref UInt32 lpdwNumDevices);

        /// <summary>
        /// A StringBuilder marshals as a writable native buffer, so its capacity has to cover the
        /// returned string, up to SI_MAX_DEVICE_STRLEN.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetProductString")]
        public static extern int SI_GetProductString(
            UInt32 dwDeviceNum, System.Text.StringBuilder lpvDeviceString, UInt32 dwFlags);

        /// <summary>
        /// The handle comes back through the ref parameter and stays valid for the other calls
        /// until it is passed to SI_Close.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_Open")]
        public static extern int SI_Open(
             UInt32 dwDevice, ref IntPtr cyHandle);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_Close")]
        public static extern int SI_Close(IntPtr cyHandle);

        /// <summary>
        /// The byte[] is pinned and passed as a pointer, so dwBytesToRead must not exceed
        /// lpBuffer.Length. The count actually read is returned through the ref argument. The final
        /// IntPtr is the overlapped pointer; IntPtr.Zero makes the call block.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_Read")]
        public static extern int SI_Read(IntPtr cyHandle, byte[] lpBuffer, UInt32 dwBytesToRead, ref UInt32 lpdwBytesReturned, IntPtr o);

        /// <summary>
        /// Same buffer and overlapped rules as SI_Read, with at most SI_MAX_WRITE_SIZE bytes per
        /// call.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_Write")]
        public static extern int SI_Write(
            IntPtr cyHandle, byte[] lpBuffer, UInt32 dwBytesToWrite, ref UInt32 lpdwBytesWritten, IntPtr o);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_DeviceIOControl")]
        public static extern int SI_DeviceIOControl(
            IntPtr cyHandle,
            UInt32 dwIoControlCode, byte[] lpInBuffer, UInt32 dwBytesToRead,
            byte[] lpOutBuffer, UInt32 dwBytesToWrite, ref UInt32 lpdwBytesSucceeded);

        /// <summary>
        /// Each flag byte selects whether that direction's buffer is flushed; a nonzero value means
        /// flush.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_FlushBuffers")]
        public static extern int SI_FlushBuffers(IntPtr cyHandle, byte FlushTransmit, byte FlushReceive);

        /// <summary>
        /// Takes no handle, so the timeouts apply to the DLL as a whole rather than to one open
        /// device.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_SetTimeouts")]
        public static extern int SI_SetTimeouts(UInt32 dwReadTimeout, UInt32 dwWriteTimeout);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetTimeouts")]
        public static extern int SI_GetTimeouts(ref UInt32 lpdwReadTimeout, ref UInt32 lpdwWriteTimeout);

        /// <summary>
        /// Reports the byte count waiting and a status matching the SI_RX_* constants.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_CheckRXQueue")]
        public static extern int SI_CheckRXQueue(IntPtr cyHandle, ref UInt32 lpdwNumBytesInQueue, ref UInt32 lpdwQueueStatus);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_SetBaudRate")]
        public static extern int SI_SetBaudRate(IntPtr cyHandle, UInt32 dwBaudRate);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_SetBaudDivisor")]
        public static extern int SI_SetBaudDivisor(IntPtr cyHandle, UInt16 wBaudDivisor);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_SetLineControl")]
        public static extern int SI_SetLineControl(IntPtr cyHandle, UInt16 wLineControl);

        /// <summary>
        /// The C# bool is marshalled as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_SetFlowControl")]
        public static extern int SI_SetFlowControl(IntPtr cyHandle, byte bCTS_MaskCode, byte bRTS_MaskCode, byte bDTR_MaskCode,
                                                            byte bDSR_MaskCode, byte bDCD_MaskCode, bool bFlowXonXoff);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetModemStatus")]
        public static extern int SI_GetModemStatus(IntPtr cyHandle, ref byte ModemStatus);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_SetBreak")]
        public static extern int SI_SetBreak(IntPtr cyHandle, UInt16 wBreakState);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_ReadLatch")]
        public static extern int SI_ReadLatch(IntPtr cyHandle, ref byte lpbLatch);

        /// <summary>
        /// bMask selects which latch bits change, and bLatch gives their new values, e.g. with the
        /// SI_GPIO_* masks.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_WriteLatch")]
        public static extern int SI_WriteLatch(IntPtr cyHandle, byte bMask, byte bLatch);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetPartNumber")]
        public static extern int SI_GetPartNumber(IntPtr cyHandle, ref byte lpbPartNum);

        /// <summary>
        /// The length in bytes is written back through lpbLength, so the caller's array must be
        /// large enough for the string.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetDeviceProductString")]
        public static extern int SI_GetDeviceProductString(IntPtr cyHandle, byte[] lpProduct,ref byte lpbLength, bool bConvertToASCII);

        /// <summary>
        /// Each version is returned as two 32-bit halves through the ref arguments.
        /// </summary>
        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetDLLVersion")]
        public static extern int SI_GetDLLVersion(ref UInt32 HighVersion, ref UInt32  LowVersion);

        [DllImport("SiUSBXp.dll", EntryPoint = "SI_GetDriverVersion")]
        public static extern int SI_GetDriverVersion(ref UInt32 HighVersion, ref UInt32 LowVersion);
    }

}
