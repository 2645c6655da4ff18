using System;
using System.Collections.Generic;
using Sputnik.LBinary;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LNetwork;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGameExample
{
    /// <summary>
    /// One connected player: the client game with its player, and the player's entity on the
    /// server. Packets travel as bytes in both directions and are read by the library's own
    /// packet readers on the receiving side. Sounds, messages and the widgets a window asks to
    /// open are only recorded.
    /// </summary>
    public class ExampleClient : IClient
    {
        public readonly ExampleGame ClientGame;
        public readonly ExampleGame ServerGame;
        public readonly UEntityPlayer ServerPlayer;

        public readonly List<UGameSoundType> Sounds = new List<UGameSoundType>();
        public readonly List<string> Messages = new List<string>();
        public readonly List<IWidgit> Widgits = new List<IWidgit>();
        public bool InventoryOpen { get; private set; }
        public int PacketsSent { get; private set; }
        public int PacketsReceived { get; private set; }

        private UWindowRecipeBrowser _recipeBrowser;

        public ExampleClient(ExampleServer server)
        {
            ServerGame = new ExampleGame(USide.Server) { Server = server, Client = this };
            ClientGame = new ExampleGame(USide.Client) { Server = server, Client = this };

            ClientGame.Player = new UEntityPlayer { Id = 1, Name = "player", Game = ClientGame, Client = this };
            ServerPlayer = new UEntityPlayer { Id = 1, Name = "player", Game = ServerGame, Client = this, Serv = server };
            ServerGame.Player = ServerPlayer;

            // The client makes its containers first, so the slot contents the server sends while
            // making its own have somewhere to land.
            ClientGame.Player.AssignInventory();
            ServerPlayer.AssignInventory();
        }

        public UEntityPlayer Player => ClientGame.Player;

        public int ViewportWidth => 800;
        public int ViewportHeight => 600;
        /// <summary>
        /// Made when a window first asks for it (R or U over a stack), as it loads its images.
        /// </summary>
        public UWindowRecipeBrowser WidgitRecipeBrowser => _recipeBrowser ??= new UWindowRecipeBrowser(ClientGame);

        public void PlaySound(UGameSoundType sound) => Sounds.Add(sound);
        public void AddMessage(string message) => Messages.Add(message);
        public void OpenWidgit(IWidgit widgit) => Widgits.Add(widgit);
        public void OpenInventory() => InventoryOpen = true;
        public void CloseInventory() => InventoryOpen = false;

        /// <summary>
        /// Client to server: the server reads the packet for this player's server entity.
        /// </summary>
        public void SendPacket(UParameters p)
        {
            PacketsSent++;
            UGameServerPackets.ReadPacket(ServerGame, ServerPlayer, new UParameters(p.ToBinary()));
        }

        /// <summary>
        /// Server to client.
        /// </summary>
        public void Receive(byte[] data)
        {
            PacketsReceived++;
            UGameClientPackets.ReadPacket(ClientGame, ClientGame.Player, new UParameters(data));
        }

        /// <summary>
        /// Sends the server player's changed slots and held stack to this client now, as its
        /// update tick does every 50 ms.
        /// </summary>
        public void Sync()
        {
            ServerPlayer.Container.DetectAndSendChanges();
            ServerPlayer.ContainerHotBar.DetectAndSendChanges();
            ServerPlayer.OpenContainer?.DetectAndSendChanges();
            ServerPlayer.SendItemStack();
        }
    }
}
