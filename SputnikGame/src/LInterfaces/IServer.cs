/*
 * The server side of packet sending, which sends UParameters to one client.
 */
using Sputnik.LBinary;

namespace SputnikGame.LInterfaces;

public interface IServer
{
    void ClientSendPacket(IClient client, UParameters p);
}
