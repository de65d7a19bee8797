/*
 * Declares an empty class with no members; nothing here runs.
 */
using System.Net.Sockets;

namespace USBXpress_TestPanel
{
    class PanelPlaceholder
    {

    }
}
