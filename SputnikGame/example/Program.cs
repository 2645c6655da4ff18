using System;
using Sputnik.LBinary;
using Sputnik.LGenerics;
using Sputnik.LMath;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LInventorySystem.LItemGenerator;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LMath;
using SputnikGame.LMath.LDice;
using SputnikGame.LNetwork;
using SputnikGame.LRpgCore;
using SputnikGame.LUtils;
using SputnikGame.LWorld;
using SputnikGame.LWorld.LBlocks;
using SputnikGame.LWorld.LEntities;
using SputnikGame.LWorld.LTileEntities;
using SputnikGame.LWorld.LTileEntities.LTypes;

namespace SputnikGameExample
{
    /// <summary>
    /// Runs the game library's jobs as a host would: one server, one connected client, the host's
    /// own items and recipes, and every step printed. Exit code 0 when every job gave the result
    /// it should. With --window [shot.png] it instead works the inventory window on an X display
    /// and saves a screenshot of it (inventory.png by default).
    /// </summary>
    public static class Program
    {
        private static int _failures;

        public static int Main(string[] args)
        {
            ExampleContent.Register();
            ExampleServer server = new ExampleServer();
            ExampleClient client = new ExampleClient(server);

            if (args.Length > 0 && args[0] == "--window")
            {
                Run("The inventory window takes a click and a key", () => ExampleWindow.Inventory(client, args.Length > 1 ? args[1] : "inventory.png"));
            }
            else
            {
                Run("Stacks move, split and merge by slot clicks", () => Stacks(client));
                Run("Shaped and shapeless recipes craft", () => Crafting(client));
                Run("The fabricator crafts from a plan", () => Fabricator(client));
                Run("A furnace smelts with fuel over ticks", () => Furnace(client));
                Run("Transmutation learns an item and makes it from EMC", () => Transmutation(client));
                Run("The vault stores a stack", () => Vault(client));
                Run("The item generator makes an item with affixes", () => ItemGenerator());
                Run("A stack round-trips through NBT", () => Nbt());
                Run("Client and server packets are built and read back", () => Packets(client));
                Run("A* finds a path around a wall", () => PathFinding());
                Run("A dwarf's stats follow the race's rules and grow with its level", () => RpgData());
                Run("A world keeps its blocks, a furnace and a sheep through a save", () => World(client));
                Run("Dice results keep their roll through binary", () => Dice());
                Run("Chat colour codes are read and stripped", () => ChatColours(client));
            }

            Console.WriteLine(_failures == 0 ? "All jobs done." : _failures + " job(s) failed.");
            return _failures == 0 ? 0 : 1;
        }

        private static void Run(string name, Func<bool> job)
        {
            Console.WriteLine("== " + name);
            bool ok;
            try
            {
                ok = job();
            }
            catch (Exception ex)
            {
                Console.WriteLine("   exception: " + ex);
                ok = false;
            }
            Console.WriteLine(ok ? "   ok" : "   FAILED");
            if (!ok)
                _failures++;
        }

        internal static string Show(UItemStack stack)
        {
            return stack == null ? "(empty)" : stack.StackSize + " x " + UChatColor.StripColor(stack.GetDisplayName(null, null));
        }

        /// <summary>
        /// The client clicks its inventory slots by packet; the server does the work and sends the
        /// changed slots back. Slot codes are 1-based for the player's own inventory.
        /// </summary>
        public static bool Stacks(ExampleClient client)
        {
            client.ServerPlayer.Inventory.Clear();
            client.ServerPlayer.Inventory.SetStack(0, new UItemStack(UItems.Coal, 20));
            client.Sync();

            // Right click takes half (10), a left click puts them all into the empty slot 1.
            client.SendPacket(UGameClientPackets.CreatePacketSlotClick(client, 1, UContainer.ArgRightClick, UContainer.FuncNone));
            client.SendPacket(UGameClientPackets.CreatePacketSlotClick(client, 2, UContainer.ArgLeftClick, UContainer.FuncNone));
            client.Sync();
            UItemStack a = client.Player.Inventory.GetStack(0);
            UItemStack b = client.Player.Inventory.GetStack(1);
            Console.WriteLine("   after split: slot 0 " + Show(a) + ", slot 1 " + Show(b));
            bool split = a?.StackSize == 10 && b?.StackSize == 10;

            // Pick slot 1 up and drop it on slot 0: the stacks merge.
            client.SendPacket(UGameClientPackets.CreatePacketSlotClick(client, 2, UContainer.ArgLeftClick, UContainer.FuncNone));
            client.SendPacket(UGameClientPackets.CreatePacketSlotClick(client, 1, UContainer.ArgLeftClick, UContainer.FuncNone));
            client.Sync();
            a = client.Player.Inventory.GetStack(0);
            b = client.Player.Inventory.GetStack(1);
            Console.WriteLine("   after merge: slot 0 " + Show(a) + ", slot 1 " + Show(b) + ", held " + Show(client.Player.HeldStack));
            return split && a?.StackSize == 20 && b == null && client.Player.HeldStack == null;
        }

        /// <summary>
        /// Opens the 3x3 crafting screen and fills its grid on the server; the result slot follows
        /// the grid, and taking the result uses up the ingredients.
        /// </summary>
        public static bool Crafting(ExampleClient client)
        {
            var player = client.ServerPlayer;
            player.OpenSelfCraftInventory(true);
            UContainer bench = player.OpenContainer;

            bench.PutStackInSlot(1, new UItemStack(UItems.Coal, 2));
            bench.PutStackInSlot(4, new UItemStack(ExampleContent.Stick, 2));
            UItemStack shaped = bench.GetSlot(9).GetStack();
            Console.WriteLine("   coal above stick gives " + Show(shaped));

            player.SlotClick(9, UContainer.ArgLeftClick, UContainer.FuncNone, bench, false);
            UItemStack taken = player.GetItemStack();
            UItemStack coalLeft = bench.GetSlot(1).GetStack();
            Console.WriteLine("   taken " + Show(taken) + ", left in grid " + Show(coalLeft) + " and " + Show(bench.GetSlot(4).GetStack()));
            player.SetItemStack(null);

            bench.PutStackInSlot(1, null);
            bench.PutStackInSlot(4, null);
            bench.PutStackInSlot(6, new UItemStack(ExampleContent.IronIngot));
            bench.PutStackInSlot(2, new UItemStack(UItems.Coal));
            UItemStack shapeless = bench.GetSlot(9).GetStack();
            Console.WriteLine("   iron ingot and coal anywhere give " + Show(shapeless));

            player.CloseInventory();
            return shaped?.ItemId == ExampleContent.Torch.Id && shaped.StackSize == 4
                && taken?.StackSize == 4 && coalLeft?.StackSize == 1
                && shapeless?.ItemId == ExampleContent.SteelIngot.Id;
        }

        /// <summary>
        /// Records a plan at the advanced crafting bench, then lets the fabricator craft from it
        /// with ingredients from its own store.
        /// </summary>
        public static bool Fabricator(ExampleClient client)
        {
            var player = client.ServerPlayer;
            var bench = (UTileEntityCraftingAdvanced)player.InventoryObjects[UTileEntities.CraftingAdvanced.Id];
            player.HandleOpenInventory(UTileEntities.CraftingAdvanced.Id);
            var benchContainer = (UContainerCraftingAdvanced)player.OpenContainer;

            // Container slots 0-8 are the grid and 9 the plan, as a player would fill them.
            benchContainer.PutStackInSlot(bench.CraftPlanSlot, new UItemStack(UItems.Plan));
            benchContainer.PutStackInSlot(0, new UItemStack(UItems.Coal));
            benchContainer.PutStackInSlot(3, new UItemStack(ExampleContent.Stick));
            benchContainer.WritePlan(player);
            UItemStack plan = bench.GetStack(bench.CraftPlanSlot);
            bench.SetStack(bench.CraftPlanSlot, null);
            player.CloseInventory();
            Console.WriteLine("   plan written: " + UPlanUtils.IsFullPlan(plan) + ", makes " + Show(UPlanUtils.GetResult(plan)));

            var fabricator = (UTileEntityFabricator)player.InventoryObjects[UTileEntities.Fabricator.Id];
            fabricator.SetStack(fabricator.CraftPlanSlot, plan);
            fabricator.SetStack(fabricator.MainInvStart, new UItemStack(UItems.Coal, 3));
            fabricator.SetStack(fabricator.MainInvStart + 1, new UItemStack(ExampleContent.Stick, 3));
            fabricator.OnUpdate(null, 0, 0, 0);
            UItemStack output = fabricator.GetStack(fabricator.CraftOutputIndex);
            Console.WriteLine("   fabricator output after one tick: " + Show(output) + ", coal left " + Show(fabricator.GetStack(fabricator.MainInvStart)));
            return output?.ItemId == ExampleContent.Torch.Id && output.StackSize == 4;
        }

        /// <summary>
        /// Two iron ores and one coal in the player's furnace, ticked until done.
        /// </summary>
        public static bool Furnace(ExampleClient client)
        {
            var furnace = (UTileEntityFurnace)client.ServerPlayer.InventoryObjects[UTileEntities.Furnace.Id];
            furnace.SetStack(furnace.InputSlot, new UItemStack(ExampleContent.IronOre, 2));
            furnace.SetStack(furnace.FuelSlot, new UItemStack(UItems.Coal, 1));

            int ticks = 0;
            while (furnace.GetStack(furnace.InputSlot) != null && ticks < 1000)
            {
                furnace.OnUpdate(null, 0, 0, 0);
                ticks++;
            }

            UItemStack output = furnace.GetStack(furnace.OutputSlot);
            Console.WriteLine("   " + ticks + " ticks: output " + Show(output) + ", fuel " + Show(furnace.GetStack(furnace.FuelSlot))
                + ", still burning for " + furnace.FurnaceBurnTime + " ticks");
            return output?.ItemId == ExampleContent.IronIngot.Id && output.StackSize == 2 && ticks == 2 * furnace.CookTime;
        }

        /// <summary>
        /// Uses a tablet, burns an iron ingot in it (learning it), takes one back from the outputs,
        /// and lets a Klein star take the EMC that is left. Open-container slot codes are negative.
        /// </summary>
        public static bool Transmutation(ExampleClient client)
        {
            var player = client.ServerPlayer;
            UItemStack tablet = new UItemStack(UItems.TransmutationTablet);
            player.Inventory.SetStack(5, tablet);
            player.SlotClick(5, 0, UContainer.FuncUseItem, player.Container, false);
            var transmute = (UContainerTransmute)player.OpenContainer;

            player.SetItemStack(new UItemStack(ExampleContent.IronIngot, 3));
            client.SendPacket(UGameClientPackets.CreatePacketSlotClick(client, -(UTransTabletData.BurnIndex + 1), UContainer.ArgLeftClick, UContainer.FuncNone));
            long afterBurn = transmute.TransData.GetStoredEmc();
            UItemStack offered = transmute.GetSlot(UTransTabletData.OutputStart).GetStack();
            Console.WriteLine("   burned 3 iron ingots: EMC " + afterBurn + ", knows " + transmute.TransData.Knowledge.Length + ", offers " + Show(offered));

            client.SendPacket(UGameClientPackets.CreatePacketSlotClick(client, -(UTransTabletData.OutputStart + 1), UContainer.ArgLeftClick, UContainer.FuncNone));
            UItemStack made = player.GetItemStack();
            long afterMake = transmute.TransData.GetStoredEmc();
            Console.WriteLine("   took " + Show(made) + " from the outputs: EMC " + afterMake);
            player.SetItemStack(null);

            player.SetItemStack(new UItemStack(UItems.KleinStarEin));
            client.SendPacket(UGameClientPackets.CreatePacketSlotClick(client, -(UTransTabletData.InputStart + 1), UContainer.ArgLeftClick, UContainer.FuncNone));
            UItemStack star = transmute.TransData.GetStack(UTransTabletData.InputStart);
            Console.WriteLine("   Klein star holds " + UKleinStarUtils.GetKleinEmc(star) + " EMC, tablet itself " + transmute.TransData.GetStoredInternalEmc());

            player.CloseInventory();
            return afterBurn == 768 && offered?.ItemId == ExampleContent.IronIngot.Id
                && made?.ItemId == ExampleContent.IronIngot.Id && afterMake == 512
                && UKleinStarUtils.GetKleinEmc(star) == 512 && transmute.TransData.GetStoredInternalEmc() == 0;
        }

        /// <summary>
        /// Shift-clicks a stack from the inventory into the open vault, then saves and reloads the
        /// vault.
        /// </summary>
        public static bool Vault(ExampleClient client)
        {
            var player = client.ServerPlayer;
            player.Inventory.Clear();
            player.Inventory.SetStack(3, new UItemStack(ExampleContent.IronIngot, 7));
            player.HandleOpenInventory(UTileEntities.Vault.Id);
            player.SlotClick(3, UContainer.ArgLeftClick, UContainer.FuncShiftToTargetInventory, player.Container, false);
            player.CloseInventory();

            var vault = (UTileEntityVault)player.InventoryObjects[UTileEntities.Vault.Id];
            var reloaded = new UTileEntityVault(client.ServerGame);
            reloaded.ReadFromNbt(Sputnik.LUtils.UNbtUtils.ToNbt(vault));
            UItemStack stored = reloaded.Inventory.GetStack(0);
            Console.WriteLine("   vault slot 0 after save and load: " + Show(stored) + ", inventory slot 3 " + Show(player.Inventory.GetStack(3)));
            return stored?.ItemId == ExampleContent.IronIngot.Id && stored.StackSize == 7 && player.Inventory.GetStack(3) == null;
        }

        /// <summary>
        /// A magic sword from the host's base item and affixes, rebuilt from its seed.
        /// </summary>
        public static bool ItemGenerator()
        {
            var generator = new UItemGenerator();
            generator.Rng.SetRndSeed(1234);
            UItemMeta sword = generator.CreateMagicItem(UItemType.Sword, false);
            Console.WriteLine("   " + sword.FullName + " (" + sword.Quality + "): " + sword.Powers.Count + " affix(es), +"
                + sword.CurrentBonusDamage + "% damage, value " + sword.FullValue);

            var stack = new UItemStack(UItems.Plan);
            UItemStackUtils.SetItemMeta(stack, sword);
            UItemMeta copy = UItemStack.FromNbt(stack.ToNbt()).Tag as UItemMeta;
            Console.WriteLine("   carried on a stack and read back: " + copy?.FullName);
            return sword.Powers.Count > 0 && sword.Quality == UItemQuality.Magic && sword.CurrentBonusDamage >= 10
                && sword.FullName.Contains("Short Sword") && copy?.FullName == sword.FullName;
        }

        /// <summary>
        /// A stack with a display name through NBT and the compressed bytes that carry it.
        /// </summary>
        public static bool Nbt()
        {
            var stack = new UItemStack(UItems.KleinStarZwei);
            UKleinStarUtils.SetKleinEmc(stack, 4000);
            stack.SetDisplayName("Spare Star");
            byte[] data = Sputnik.LUtils.UNbtUtils.Compress(stack.ToNbt());
            UItemStack back = UItemStack.FromNbt(Sputnik.LUtils.UNbtUtils.Decompress(data));
            Console.WriteLine("   " + data.Length + " bytes; back as " + back.GetDisplayName(null, null) + " holding " + UKleinStarUtils.GetKleinEmc(back) + " EMC");
            return back.Equals(stack) && UKleinStarUtils.GetKleinEmc(back) == 4000;
        }

        /// <summary>
        /// Server packets built and read on the client, and a client packet read on the server.
        /// </summary>
        public static bool Packets(ExampleClient client)
        {
            var server = client.ServerGame.Server;
            server.ClientSendPacket(client, UGameServerPackets.CreatePacketMessage(client, "Welcome"));
            server.ClientSendPacket(client, UGameServerPackets.CreatePacketSlotUpdate(client, 2, 4, new UItemStack(ExampleContent.Torch, 9)));
            server.ClientSendPacket(client, UGameServerPackets.CreatePacketPlaySound(client, UGameSoundType.ItemTransmute));
            UItemStack hotBar = client.Player.InventoryHotBar.GetStack(4);
            Console.WriteLine("   client got message '" + client.Messages[client.Messages.Count - 1] + "', hot bar slot 4 " + Show(hotBar)
                + ", sound " + client.Sounds[client.Sounds.Count - 1]);

            client.ServerPlayer.CanSpawnItems = true;
            client.ServerPlayer.Inventory.Clear();
            client.SendPacket(UGameClientPackets.CreatePacketSpawnStack(client, new UItemStack(ExampleContent.Stick, 5)));
            UItemStack spawned = client.ServerPlayer.Inventory.FindItem(ExampleContent.Stick.Id) ?? client.ServerPlayer.InventoryHotBar.FindItem(ExampleContent.Stick.Id);
            Console.WriteLine("   server spawned " + Show(spawned) + " and answered '" + client.Messages[client.Messages.Count - 1] + "'");

            return hotBar?.StackSize == 9 && spawned?.StackSize == 5
                && client.Sounds[client.Sounds.Count - 1] == UGameSoundType.ItemTransmute
                && client.Messages[client.Messages.Count - 1].StartsWith("Spawned");
        }

        /// <summary>
        /// A 7x5 open grid with a wall down column 3 that leaves only the bottom row open.
        /// </summary>
        public static bool PathFinding()
        {
            var finder = new UAStarPathfinder();
            finder.SetMap(7, 5);
            for (int x = 0; x < 7; x++)
                for (int y = 0; y < 5; y++)
                    finder.SetTile(x, y, !(x == 3 && y < 4));

            var path = new USafeList<UVec2i>();
            bool found = finder.FindPath(path, new UVec2i(0, 0), new UVec2i(6, 0));
            Console.WriteLine("   found " + found + ", " + path.Count + " steps: " + string.Join(" ", Array.ConvertAll(path.Content, c => "(" + c + ")")));
            return found && path.Count == 14 && path.Content[path.Count - 1] == new UVec2i(6, 0)
                && Array.TrueForAll(path.Content, c => !(c.X == 3 && c.Y < 4));
        }

        /// <summary>
        /// A new dwarf takes its attributes from the race, and hit points and mana from them; at
        /// level 10 with constitution raised to the race's limit its sheet changes to match.
        /// </summary>
        public static bool RpgData()
        {
            var dwarf = ExampleContent.Dwarf;
            var stats = new URpgStats { RaceData = dwarf };
            dwarf.OnCreateRace(stats);
            dwarf.SetStrength(stats, dwarf.BaseStrength);
            dwarf.SetDexterity(stats, dwarf.BaseDexterity);
            dwarf.SetConstitution(stats, dwarf.BaseConstitution);
            dwarf.SetChi(stats, dwarf.BaseChi);
            dwarf.SetArcane(stats, dwarf.BaseArcane);
            dwarf.SetCharisma(stats, dwarf.BaseCharisma);
            dwarf.AssignStrength(stats, 0);
            dwarf.AssignDexterity(stats, 0);
            dwarf.AssignConstitution(stats, 0);
            dwarf.AssignChi(stats, 0);
            dwarf.AssignArcane(stats, 0);
            dwarf.AssignCharisma(stats, 0);
            dwarf.AssignHitPoints(stats, 0);
            // SetChi sets only the mana maximum; a new character starts full.
            stats.ManaBase = stats.MaxManaBase;
            dwarf.AssignMana(stats, 0);
            int hitPoints = stats.MaxHitPoints >> URpgStats.HitPointShift;
            Console.WriteLine("   new dwarf: " + hitPoints + " hit points, " + (stats.MaxMana >> URpgStats.ManaShift) + " mana, "
                + stats.ResolvedAccuracy + "% to hit");

            stats.Level = 10;
            dwarf.ModifyConstitution(stats, 40);
            foreach (string line in URpgStatUtils.GetStatDisplay(stats).TrimEnd().Split('\n'))
                Console.WriteLine("   " + line.TrimEnd('\r'));
            return hitPoints == 50 && stats.Mana == stats.MaxMana && stats.Constitution == dwarf.MaxConstitution
                && stats.MaxHitPoints >> URpgStats.HitPointShift == 100 && stats.ResolvedMaxDamage == 10;
        }

        /// <summary>
        /// A stone with its metadata, a lit furnace and a sheep that walks until the stone stops
        /// it; the world is saved and loaded into another of the same size.
        /// </summary>
        public static bool World(ExampleClient client)
        {
            var game = client.ServerGame;
            var world = new UWorld(game, 4, 2, 2);
            world.SetTile(2, 0, 0, new UBlockInfo(ExampleContent.Stone, 5u));
            int pos = world.PosToInt(1, 1, 1);
            var furnace = (UTileEntityFurnace)UTileEntities.CreateTileEntity(game, world, pos, UTileEntities.Furnace.Id);
            furnace.SetStack(furnace.InputSlot, new UItemStack(ExampleContent.IronOre));
            furnace.SetStack(furnace.FuelSlot, new UItemStack(UItems.Coal));
            world.TileEntities.Set(pos, furnace);
            UEntity sheep = UEntities.CreateEntity(game, world.Entities.NextId(), world, UVec3.Zero, typeof(ExampleSheep));
            world.Entities.Set(sheep.Id, sheep);
            for (int tick = 0; tick < 3; tick++)
                world.Update();

            var nbt = new Sputnik.LNbt.NbtTagCompound();
            world.Entities.WriteToNbt(nbt);
            world.TileEntities.WriteToNbt(nbt);
            var loaded = new UWorld(game, 4, 2, 2);
            loaded.UnserializeBlocks(world.SerializeBlocks());
            loaded.Entities.ReadFromNbt(nbt);
            loaded.TileEntities.ReadFromNbt(nbt);
            UBlockInfo stone = loaded.GetTile(2, 0, 0);
            var loadedFurnace = loaded.TileEntities.Get<UTileEntityFurnace>(1, 1, 1);
            var loadedSheep = loaded.Entities.Get<ExampleSheep>(sheep.Id);
            Console.WriteLine("   after loading: " + UChatColor.StripColor(stone.GetBlock().GetDisplayName(game, null, null)) + " with meta " + stone.Meta
                + " at (2, 0, 0), furnace cooked " + loadedFurnace?.FurnaceCookTime + " ticks, sheep at x " + loadedSheep?.PositionX);
            return stone.Id == ExampleContent.Stone.Id && stone.Meta == 5 && loadedFurnace?.FurnaceCookTime == 3 && loadedSheep?.PositionX == 1;
        }

        /// <summary>
        /// Six-sided rolls from a seeded generator, 4 and up a hit, each result saved as bytes
        /// and read back.
        /// </summary>
        public static bool Dice()
        {
            var rng = new URng();
            rng.SetRndSeed(42);
            bool same = true;
            for (int roll = 0; roll < 5; roll++)
            {
                int value = rng.IntInclusive(5) + 1;
                var die = new UDie(value, roll, value >= 4 ? UDieType.Hit : UDieType.Miss);
                UDie back = UDie.FromBinary(die.ToBinary());
                Console.WriteLine("   " + back);
                same &= back == die && back.GetDieType() == die.GetDieType();
            }
            return same;
        }

        /// <summary>
        /// A block's coloured name reaches the player without its codes; codes are found by
        /// colour name and taken out of chat text.
        /// </summary>
        public static bool ChatColours(ExampleClient client)
        {
            client.ServerPlayer.CanSpawnItems = true;
            client.SendPacket(UGameClientPackets.CreatePacketSpawnStack(client, new UItemStack(ExampleContent.Stone, 2L)));
            string message = client.Messages[client.Messages.Count - 1];
            string text = UChatColor.Parse("gold") + "Gold " + UChatColor.Parse("LIME") + "and lime";
            Console.WriteLine("   server said '" + message + "'; '" + text + "' shows as '" + UChatColor.StripColor(text) + "'");
            return message == "Spawned Stone x 2" && UChatColor.StripColor(text) == "Gold and lime" && UChatColor.StartsWithColor(text);
        }
    }
}
