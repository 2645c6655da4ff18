/*
 * The client the game code talks to. It offers viewport size, the recipe browser window and the
 * local player. It also takes calls to play sounds, add chat messages, open widgits or the
 * inventory, and send packets.
 */
using SputnikGame.LEnums;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LEntities.LTypes;
using Sputnik.LBinary;

namespace SputnikGame.LInterfaces;

public interface IClient
{
    int                   ViewportWidth        { get; }
    int                   ViewportHeight       { get; }
    UWindowRecipeBrowser  WidgitRecipeBrowser  { get; }
    void                  PlaySound(UGameSoundType sound);
    void                  AddMessage(string message);
    void                  OpenWidgit(IWidgit widgit);
    void                  OpenInventory();
    void                  CloseInventory();
    /// <summary>
    /// Packets travel as UParameters; IServer.ClientSendPacket sends the same type in the other
    /// direction.
    /// </summary>
    void                  SendPacket(UParameters p);
    UEntityPlayer     Player { get; }
}
