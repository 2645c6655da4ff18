using Sputnik.LBinary;
using SputnikGame.LInterfaces;

namespace SputnikGameExample
{
    /// <summary>
    /// The server's way out to its clients. A packet is turned into bytes, as it would be on a
    /// socket, and handed to the client it is for.
    /// </summary>
    public class ExampleServer : IServer
    {
        public int PacketsSent { get; private set; }

        public void ClientSendPacket(IClient client, UParameters p)
        {
            PacketsSent++;
            ((ExampleClient)client).Receive(p.ToBinary());
        }
    }
}
