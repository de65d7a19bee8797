/*
 * Checks that RawSerialize turns a cmddata record into its raw 288 bytes.
 */
using System.Text;
using USBXpress_TestPanel;
using Xunit;

public class RawSerializeTests
{
    [Fact]
    public unsafe void RecordBecomesItsWireBytes()
    {
        cmddata record = new cmddata();
        byte[] text = Encoding.ASCII.GetBytes("ivan");
        for (int i = 0; i < text.Length; i++)
            record.nickname[i] = text[i];

        byte[] wire = SynchronousSocketClient.RawSerialize(record);

        byte[] expected = new byte[288];
        // The nickname is the second field, so it starts at byte 32, and every other byte stays
        // zero.
        text.CopyTo(expected, 32);
        Assert.Equal(expected, wire);
    }
}
