/*
 * A plain stand-in for the USB device's vendor DLL SiUSBXp.dll and one device behind it,
 * written from the declarations in SLUSBXpressDLL.cs. Device 0 loops the bytes written to it
 * back into its receive queue, and keeps the serial line settings and GPIO latch it is given.
 * Built as libSiUSBXp.so, which Mono loads when asked for "SiUSBXp.dll".
 */
#include <string.h>

#define SI_SUCCESS 0x00
#define SI_DEVICE_NOT_FOUND 0xFF
#define SI_INVALID_HANDLE 0x01
#define SI_INVALID_PARAMETER 0x06
#define SI_INVALID_REQUEST_LENGTH 0x07
#define SI_INVALID_BAUDRATE 0x09
#define SI_READ_TIMED_OUT 0x0D
#define SI_WRITE_TIMED_OUT 0x0E
#define SI_RX_EMPTY 0x00
#define SI_RX_READY 0x02
#define SI_MAX_DEVICE_STRLEN 256
#define SI_MAX_READ_SIZE (64 * 1024)
#define SI_MAX_WRITE_SIZE 4096
#define SI_HELD_ACTIVE 0x01
#define SI_CP2103_VERSION 0x03

static const char *deviceStrings[] = { "STUB0001", "Stand-in USB device", "stub-usb-0", "FFFF", "0001" };

static struct
{
    int open;
    unsigned char queue[SI_MAX_READ_SIZE];
    unsigned int queued;
    unsigned int baudRate;
    unsigned short baudDivisor, lineControl, breakState;
    unsigned char rtsMask, dtrMask, latch;
} device;

static unsigned int readTimeout, writeTimeout;

static int isOpen(void *handle)
{
    return handle == (void *)&device && device.open;
}

int SI_GetNumDevices(unsigned int *numDevices)
{
    *numDevices = 1;
    return SI_SUCCESS;
}

int SI_GetProductString(unsigned int deviceNum, char *deviceString, unsigned int flags)
{
    if (deviceNum != 0)
        return SI_DEVICE_NOT_FOUND;
    if (flags > 4)
        return SI_INVALID_PARAMETER;
    strncpy(deviceString, deviceStrings[flags], SI_MAX_DEVICE_STRLEN);
    return SI_SUCCESS;
}

int SI_Open(unsigned int deviceNum, void **handle)
{
    if (deviceNum != 0)
        return SI_DEVICE_NOT_FOUND;
    device.open = 1;
    *handle = &device;
    return SI_SUCCESS;
}

int SI_Close(void *handle)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    device.open = 0;
    return SI_SUCCESS;
}

int SI_Read(void *handle, unsigned char *buffer, unsigned int bytesToRead, unsigned int *bytesReturned, void *overlapped)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    if (bytesToRead > SI_MAX_READ_SIZE)
        return SI_INVALID_REQUEST_LENGTH;
    *bytesReturned = bytesToRead < device.queued ? bytesToRead : device.queued;
    if (*bytesReturned == 0)
        return SI_READ_TIMED_OUT;
    memcpy(buffer, device.queue, *bytesReturned);
    device.queued -= *bytesReturned;
    memmove(device.queue, device.queue + *bytesReturned, device.queued);
    return SI_SUCCESS;
}

int SI_Write(void *handle, unsigned char *buffer, unsigned int bytesToWrite, unsigned int *bytesWritten, void *overlapped)
{
    unsigned int room = sizeof device.queue - device.queued;
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    if (bytesToWrite > SI_MAX_WRITE_SIZE)
        return SI_INVALID_REQUEST_LENGTH;
    *bytesWritten = bytesToWrite < room ? bytesToWrite : room;
    memcpy(device.queue + device.queued, buffer, *bytesWritten);
    device.queued += *bytesWritten;
    return *bytesWritten == bytesToWrite ? SI_SUCCESS : SI_WRITE_TIMED_OUT;
}

int SI_DeviceIOControl(void *handle, unsigned int ioControlCode, unsigned char *inBuffer, unsigned int inLength,
                       unsigned char *outBuffer, unsigned int outLength, unsigned int *bytesSucceeded)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    *bytesSucceeded = inLength < outLength ? inLength : outLength;
    memcpy(outBuffer, inBuffer, *bytesSucceeded);
    return SI_SUCCESS;
}

int SI_FlushBuffers(void *handle, unsigned char flushTransmit, unsigned char flushReceive)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    if (flushReceive)
        device.queued = 0;
    return SI_SUCCESS;
}

int SI_SetTimeouts(unsigned int read, unsigned int write)
{
    readTimeout = read;
    writeTimeout = write;
    return SI_SUCCESS;
}

int SI_GetTimeouts(unsigned int *read, unsigned int *write)
{
    *read = readTimeout;
    *write = writeTimeout;
    return SI_SUCCESS;
}

int SI_CheckRXQueue(void *handle, unsigned int *numBytesInQueue, unsigned int *queueStatus)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    *numBytesInQueue = device.queued;
    *queueStatus = device.queued ? SI_RX_READY : SI_RX_EMPTY;
    return SI_SUCCESS;
}

int SI_SetBaudRate(void *handle, unsigned int baudRate)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    if (baudRate == 0)
        return SI_INVALID_BAUDRATE;
    device.baudRate = baudRate;
    return SI_SUCCESS;
}

int SI_SetBaudDivisor(void *handle, unsigned short baudDivisor)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    device.baudDivisor = baudDivisor;
    return SI_SUCCESS;
}

int SI_SetLineControl(void *handle, unsigned short lineControl)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    device.lineControl = lineControl;
    return SI_SUCCESS;
}

int SI_SetFlowControl(void *handle, unsigned char ctsMask, unsigned char rtsMask, unsigned char dtrMask,
                      unsigned char dsrMask, unsigned char dcdMask, int flowXonXoff)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    device.rtsMask = rtsMask;
    device.dtrMask = dtrMask;
    return SI_SUCCESS;
}

int SI_GetModemStatus(void *handle, unsigned char *modemStatus)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    *modemStatus = (device.dtrMask == SI_HELD_ACTIVE) | (device.rtsMask == SI_HELD_ACTIVE) << 1;
    return SI_SUCCESS;
}

int SI_SetBreak(void *handle, unsigned short breakState)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    device.breakState = breakState;
    return SI_SUCCESS;
}

int SI_ReadLatch(void *handle, unsigned char *latch)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    *latch = device.latch;
    return SI_SUCCESS;
}

int SI_WriteLatch(void *handle, unsigned char mask, unsigned char latch)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    device.latch = (device.latch & ~mask) | (latch & mask);
    return SI_SUCCESS;
}

int SI_GetPartNumber(void *handle, unsigned char *partNum)
{
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    *partNum = SI_CP2103_VERSION;
    return SI_SUCCESS;
}

int SI_GetDeviceProductString(void *handle, unsigned char *product, unsigned char *length, int convertToASCII)
{
    const char *description = deviceStrings[1];
    unsigned int i, n = strlen(description);
    if (!isOpen(handle))
        return SI_INVALID_HANDLE;
    for (i = 0; i < n; i++)
    {
        if (convertToASCII)
            product[i] = description[i];
        else
        {
            product[2 * i] = description[i];
            product[2 * i + 1] = 0;
        }
    }
    *length = convertToASCII ? n : 2 * n;
    return SI_SUCCESS;
}

int SI_GetDLLVersion(unsigned int *highVersion, unsigned int *lowVersion)
{
    *highVersion = 1;
    *lowVersion = 0;
    return SI_SUCCESS;
}

int SI_GetDriverVersion(unsigned int *highVersion, unsigned int *lowVersion)
{
    *highVersion = 1;
    *lowVersion = 0;
    return SI_SUCCESS;
}
