/*
 * Runs against real hardware through SLUSBXpressDLL and expects exactly one attached device that
 * echoes back what is written to it. Both tests open device 0 into the shared hUSBDevice and close
 * it at the end.
 */
using System;
using System.Text;
using Xunit;
using static USBXpress_TestPanel.SLUSBXpressDLL;

public class SLUSBXpressDLLTests
{
    [Fact]
    public void FindOpenExchangeClose()
    {
        uint devices = 0;
        Assert.Equal(SI_SUCCESS, SI_GetNumDevices(ref devices));
        Assert.Equal(1u, devices);
        StringBuilder serial = new StringBuilder(SI_MAX_DEVICE_STRLEN);
        StringBuilder description = new StringBuilder(SI_MAX_DEVICE_STRLEN);
        Assert.Equal(SI_SUCCESS, SI_GetProductString(0, serial, SI_RETURN_SERIAL_NUMBER));
        Assert.Equal(SI_SUCCESS, SI_GetProductString(0, description, SI_RETURN_DESCRIPTION));
        Assert.NotEqual("", serial.ToString());
        Assert.NotEqual(serial.ToString(), description.ToString());

        Status = SI_Open(0, ref hUSBDevice);
        Assert.Equal(SI_SUCCESS, Status);
        byte[] sent = Encoding.ASCII.GetBytes("ivan");
        uint written = 0, queued = 0, queueStatus = 0, read = 0;
        Assert.Equal(SI_SUCCESS, SI_Write(hUSBDevice, sent, (uint)sent.Length, ref written, IntPtr.Zero));
        Assert.Equal(4u, written);
        // The 4 echoed bytes must already be queued, and the queue flagged SI_RX_READY, before the
        // read.
        Assert.Equal(SI_SUCCESS, SI_CheckRXQueue(hUSBDevice, ref queued, ref queueStatus));
        Assert.Equal(4u, queued);
        Assert.Equal(SI_RX_READY, queueStatus);
        // The 16-byte buffer is larger than the echo, and read reports the 4 bytes actually
        // returned.
        byte[] received = new byte[16];
        Assert.Equal(SI_SUCCESS, SI_Read(hUSBDevice, received, (uint)received.Length, ref read, IntPtr.Zero));
        Assert.Equal("ivan", Encoding.ASCII.GetString(received, 0, (int)read));
        Assert.Equal(SI_SUCCESS, SI_Close(hUSBDevice));
    }

    [Fact]
    public void SetUpAndIdentify()
    {
        Assert.Equal(SI_SUCCESS, SI_Open(0, ref hUSBDevice));
        byte latch = 0, part = 0, length = 0;
        // The first argument works as a mask: GPIO_0 and GPIO_2 are set high, then only GPIO_2 is
        // cleared, so the latch must read back exactly SI_GPIO_0.
        Assert.Equal(SI_SUCCESS, SI_WriteLatch(hUSBDevice, SI_GPIO_0 | SI_GPIO_2, 0xFF));
        Assert.Equal(SI_SUCCESS, SI_WriteLatch(hUSBDevice, SI_GPIO_2, 0));
        Assert.Equal(SI_SUCCESS, SI_ReadLatch(hUSBDevice, ref latch));
        Assert.Equal(SI_GPIO_0, latch);
        Assert.Equal(SI_SUCCESS, SI_GetPartNumber(hUSBDevice, ref part));
        Assert.Equal(SI_CP2103_VERSION, part);

        byte[] product = new byte[255];
        // The product string read through the open handle, length bytes long, must equal the
        // description listed for index 0; that second call's status is not checked.
        Assert.Equal(SI_SUCCESS, SI_GetDeviceProductString(hUSBDevice, product, ref length, true));
        StringBuilder description = new StringBuilder(SI_MAX_DEVICE_STRLEN);
        SI_GetProductString(0, description, SI_RETURN_DESCRIPTION);
        Assert.Equal(description.ToString(), Encoding.ASCII.GetString(product, 0, length));
        Assert.Equal(SI_SUCCESS, SI_Close(hUSBDevice));
    }
}
