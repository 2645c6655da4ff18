using Sputnik.LGenerics;
using Sputnik.LMath;
using Sputnik.LNbt;
using Sputnik.LUtils;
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
using SputnikGame.LRpgCore.LRaces;
using SputnikGame.LUtils;
using SputnikGame.LWorld;
using SputnikGame.LWorld.LBlocks;
using SputnikGame.LWorld.LEntities;
using SputnikGame.LWorld.LTileEntities;
using SputnikGame.LWorld.LTileEntities.LTypes;
using SputnikGameExample;
using Xunit;

namespace SputnikGame.Tests
{
    /// <summary>
    /// One test per game job, each with a fresh connected player; the host's items and recipes
    /// come from the example's content.
    /// </summary>
    public class GameJobTests
    {
        private readonly ExampleClient _client;

        public GameJobTests()
        {
            ExampleContent.Register();
            _client = new ExampleClient(new ExampleServer());
        }

        private void Click(int slotCode, int argument = UContainer.ArgLeftClick)
        {
            _client.SendPacket(UGameClientPackets.CreatePacketSlotClick(_client, slotCode, argument, UContainer.FuncNone));
        }

        [Fact]
        public void SlotClicksSplitAndMergeStacks()
        {
            _client.ServerPlayer.Inventory.SetStack(0, new UItemStack(UItems.Coal, 20));
            Click(1, UContainer.ArgRightClick);
            Click(2);
            _client.Sync();
            Assert.Equal(10, _client.Player.Inventory.GetStack(1).StackSize);

            Click(2);
            Click(1);
            _client.Sync();
            Assert.Equal(20, _client.Player.Inventory.GetStack(0).StackSize);
            Assert.Null(_client.Player.Inventory.GetStack(1));
        }

        [Fact]
        public void RegisteredShapedAndShapelessRecipesCraft()
        {
            _client.ServerPlayer.OpenSelfCraftInventory(true);
            UContainer bench = _client.ServerPlayer.OpenContainer;
            bench.PutStackInSlot(5, new UItemStack(UItems.Coal));
            bench.PutStackInSlot(8, new UItemStack(ExampleContent.Stick));
            Assert.Equal(ExampleContent.Torch.Id, bench.GetSlot(9).GetStack().ItemId);

            bench.PutStackInSlot(5, null);
            bench.PutStackInSlot(8, new UItemStack(ExampleContent.IronIngot));
            bench.PutStackInSlot(0, new UItemStack(UItems.Coal));
            Assert.Equal(ExampleContent.SteelIngot.Id, bench.GetSlot(9).GetStack().ItemId);
        }

        [Fact]
        public void FabricatorCraftsFromAWrittenPlan()
        {
            var player = _client.ServerPlayer;
            var bench = (UTileEntityCraftingAdvanced)player.InventoryObjects[UTileEntities.CraftingAdvanced.Id];
            player.HandleOpenInventory(bench.Id);
            UContainer benchScreen = player.OpenContainer;
            benchScreen.PutStackInSlot(bench.CraftPlanSlot, new UItemStack(UItems.Plan));
            benchScreen.PutStackInSlot(1, new UItemStack(UItems.Coal));
            benchScreen.PutStackInSlot(4, new UItemStack(ExampleContent.Stick));
            ((UContainerCraftingAdvanced)benchScreen).WritePlan(player);

            var fabricator = (UTileEntityFabricator)player.InventoryObjects[UTileEntities.Fabricator.Id];
            fabricator.SetStack(fabricator.CraftPlanSlot, bench.GetStack(bench.CraftPlanSlot));
            fabricator.SetStack(fabricator.MainInvStart, new UItemStack(UItems.Coal));
            fabricator.SetStack(fabricator.MainInvStart + 1, new UItemStack(ExampleContent.Stick));
            fabricator.OnUpdate(null, 0, 0, 0);

            Assert.Equal(4, fabricator.GetStack(fabricator.CraftOutputIndex).StackSize);
            Assert.Null(fabricator.GetStack(fabricator.MainInvStart));
        }

        [Fact]
        public void FurnaceSmeltsWithFuelOverTicks()
        {
            var furnace = new UTileEntityFurnace(_client.ServerGame);
            furnace.SetStack(furnace.InputSlot, new UItemStack(ExampleContent.IronOre, 2));
            furnace.SetStack(furnace.FuelSlot, new UItemStack(UItems.Coal));
            for (int tick = 1; tick < furnace.CookTime; tick++)
                furnace.OnUpdate(null, 0, 0, 0);
            Assert.Null(furnace.GetStack(furnace.OutputSlot));

            furnace.OnUpdate(null, 0, 0, 0);
            Assert.Equal(ExampleContent.IronIngot.Id, furnace.GetStack(furnace.OutputSlot).ItemId);
            Assert.True(furnace.IsBurning());
        }

        [Fact]
        public void TabletLearnsAnItemMakesItFromEmcAndChargesAKleinStar()
        {
            var player = _client.ServerPlayer;
            player.Inventory.SetStack(0, new UItemStack(UItems.TransmutationTablet));
            player.SlotClick(0, 0, UContainer.FuncUseItem, player.Container, false);
            var tablet = ((UContainerTransmute)player.OpenContainer).TransData;

            player.SetItemStack(new UItemStack(ExampleContent.IronIngot, 2));
            Click(-(UTransTabletData.BurnIndex + 1));
            Assert.Equal(512, tablet.GetStoredEmc());

            Click(-(UTransTabletData.OutputStart + 1));
            Assert.Equal(ExampleContent.IronIngot.Id, player.GetItemStack().ItemId);
            Assert.Equal(256, tablet.GetStoredEmc());

            player.SetItemStack(new UItemStack(UItems.KleinStarEin));
            Click(-(UTransTabletData.InputStart + 1));
            Assert.Equal(256, UKleinStarUtils.GetKleinEmc(tablet.GetStack(UTransTabletData.InputStart)));
        }

        [Fact]
        public void VaultStoresAStack()
        {
            var player = _client.ServerPlayer;
            player.Inventory.SetStack(2, new UItemStack(ExampleContent.Stick, 9));
            player.HandleOpenInventory(UTileEntities.Vault.Id);
            player.SlotClick(2, UContainer.ArgLeftClick, UContainer.FuncShiftToTargetInventory, player.Container, false);

            var vault = (UTileEntityVault)player.InventoryObjects[UTileEntities.Vault.Id];
            var loaded = new UTileEntityVault();
            loaded.ReadFromNbt(vault.ToNbt());
            Assert.Equal(9, loaded.Inventory.GetStack(0).StackSize);
            Assert.Null(player.Inventory.GetStack(2));
        }

        [Fact]
        public void ItemGeneratorMakesAnItemWithAffixes()
        {
            var generator = new UItemGenerator();
            generator.Rng.SetRndSeed(99);
            UItemMeta sword = generator.CreateMagicItem(UItemType.Sword, false);

            Assert.Equal(UItemQuality.Magic, sword.Quality);
            Assert.NotEmpty(sword.Powers.GetPowers(ExampleContent.EnhancedDamage));
            Assert.InRange(sword.CurrentBonusDamage, 10, 60);
            Assert.NotEqual(ExampleContent.ShortSword.Name, sword.FullName);
        }

        [Fact]
        public void StackRoundTripsThroughNbt()
        {
            var stack = new UItemStack(UItems.KleinStarDrei);
            UKleinStarUtils.SetKleinEmc(stack, 7000);
            stack.SetDisplayName("Spare");

            UItemStack back = UItemStack.FromNbt(UNbtUtils.Decompress(UNbtUtils.Compress(stack.ToNbt())));
            Assert.Equal(stack, back);
            Assert.Equal(7000, UKleinStarUtils.GetKleinEmc(back));
        }

        [Fact]
        public void ClientAndServerPacketsAreBuiltAndReadBack()
        {
            _client.ServerGame.Server.ClientSendPacket(_client,
                UGameServerPackets.CreatePacketSlotUpdate(_client, 2, 3, new UItemStack(ExampleContent.Torch, 6)));
            _client.ServerGame.Server.ClientSendPacket(_client, UGameServerPackets.CreatePacketMessage(_client, "hi"));
            Assert.Equal(6, _client.Player.InventoryHotBar.GetStack(3).StackSize);
            Assert.Equal("hi", _client.Messages[_client.Messages.Count - 1]);

            _client.ServerPlayer.CanSpawnItems = true;
            _client.SendPacket(UGameClientPackets.CreatePacketSpawnStack(_client, new UItemStack(ExampleContent.Stick, 3)));
            Assert.Equal(3, _client.ServerPlayer.InventoryHotBar.FindItem(ExampleContent.Stick.Id).StackSize);
        }

        [Fact]
        public void AStarFindsAPathAroundAWall()
        {
            var finder = new UAStarPathfinder();
            finder.SetMap(5, 4);
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 4; y++)
                    finder.SetTile(x, y, x != 2 || y == 3);

            var path = new USafeList<UVec2i>();
            Assert.True(finder.FindPath(path, new UVec2i(0, 0), new UVec2i(4, 0)));
            Assert.Equal(10, path.Count);
            Assert.Contains(new UVec2i(2, 3), path.Content);
        }

        [Fact]
        public void ARaceSetsACharactersStatsAndLevellingRaisesThem()
        {
            URaceBase dwarf = URaceDatabase.GetRace(ExampleContent.Dwarf.Id);
            var stats = new URpgStats { RaceData = dwarf };
            dwarf.SetDexterity(stats, dwarf.BaseDexterity);
            dwarf.SetConstitution(stats, dwarf.BaseConstitution);
            dwarf.SetChi(stats, dwarf.BaseChi);
            dwarf.AssignDexterity(stats, 0);
            dwarf.AssignConstitution(stats, 0);
            dwarf.AssignHitPoints(stats, 0);
            Assert.Equal(50, stats.MaxHitPoints >> URpgStats.HitPointShift);
            Assert.Equal(20, stats.MaxMana >> URpgStats.ManaShift);
            Assert.Equal(60, stats.ResolvedAccuracy);

            stats.Level = 10;
            dwarf.ModifyConstitution(stats, 40);
            Assert.Equal(50, stats.Constitution);
            string sheet = URpgStatUtils.GetStatDisplay(stats);
            Assert.Contains("Age Mature (Level: 10)", sheet);
            Assert.Contains("Health: 100% (100 / 100)", sheet);
            Assert.Contains("Damage: 5-10", sheet);
        }

        [Fact]
        public void WorldKeepsBlocksTileEntitiesAndEntitiesThroughASave()
        {
            var game = _client.ServerGame;
            var world = new UWorld(game, 4, 2, 2);
            world.SetTile(2, 0, 0, new UBlockInfo(ExampleContent.Stone, 5u));
            world.SetTileMetadata(2, 0, 0, new UBlockMeta(1, 2));
            int pos = world.PosToInt(1, 1, 1);
            var furnace = (UTileEntityFurnace)UTileEntities.CreateTileEntity(game, world, pos, UTileEntities.Furnace.Id);
            furnace.SetStack(furnace.InputSlot, new UItemStack(ExampleContent.IronOre));
            furnace.SetStack(furnace.FuelSlot, new UItemStack(UItems.Coal));
            world.TileEntities.Set(pos, furnace);
            UEntity sheep = UEntities.CreateEntity(game, world.Entities.NextId(), world, UVec3.Zero, typeof(ExampleSheep));
            world.Entities.Set(sheep.Id, sheep);
            for (int tick = 0; tick < 3; tick++)
                world.Update();
            Assert.Equal(1, sheep.PositionX);

            var nbt = new NbtTagCompound();
            world.Entities.WriteToNbt(nbt);
            world.TileEntities.WriteToNbt(nbt);
            var loaded = new UWorld(game, 4, 2, 2);
            loaded.UnserializeBlocks(world.SerializeBlocks());
            loaded.Entities.ReadFromNbt(nbt);
            loaded.TileEntities.ReadFromNbt(nbt);
            Assert.Equal(ExampleContent.Stone.Id, loaded.GetTile(2, 0, 0).Id);
            Assert.Equal(2, loaded.GetTileMetadata(2, 0, 0).FlagB);
            Assert.Equal(3, loaded.TileEntities.Get<UTileEntityFurnace>(1, 1, 1).FurnaceCookTime);
            Assert.Equal(1, loaded.Entities.Get<ExampleSheep>(sheep.Id).PositionX);
        }

        [Fact]
        public void DieResultsKeepTheirRollThroughBinary()
        {
            var rng = new URng();
            rng.SetRndSeed(7);
            for (int roll = 0; roll < 10; roll++)
            {
                int value = rng.IntInclusive(5) + 1;
                var die = new UDie(value, roll, value >= 4 ? UDieType.Hit : UDieType.Miss);
                Assert.True(UDie.FromBinary(die.ToBinary()) == die);
            }

            Assert.NotEqual(new UDie(6, 3, UDieType.Hit), new UDie(6, 3, UDieType.Miss));
            Assert.Equal("Die roll:6 rolled at:3 type:Hit", new UDie(6, 3, UDieType.Hit).ToString());
            Assert.Equal("Die roll:2", new UDie(2, -1, UDieType.Miss).ToString());
            Assert.Equal(UDieType.Error, UDie.StringToDieType(UDie.DieTypeToString((UDieType)9)));
        }

        [Fact]
        public void ChatColourCodesAreLookedUpAndStripped()
        {
            _client.ServerPlayer.CanSpawnItems = true;
            _client.SendPacket(UGameClientPackets.CreatePacketSpawnStack(_client, new UItemStack(ExampleContent.Stone, 2L)));
            Assert.Equal("Spawned Stone x 2", _client.Messages[_client.Messages.Count - 1]);

            string text = UChatColor.Parse("GOLD") + "Gold &zstays &" + UChatColor.Red + "red";
            Assert.Equal("Gold &zstays &red", UChatColor.StripColor(text));
            Assert.Equal("lime", UChatColor.Name(UChatColor.ColorCodes[10]));
            Assert.Equal("Lime", UChatColor.BinaryCodeToEnglishName(1 << 10));
        }
    }
}
