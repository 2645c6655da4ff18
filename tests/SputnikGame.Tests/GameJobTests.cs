using Sputnik.LNbt;
using SputnikGame.LGraphics;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LMath.LDice;
using SputnikGame.LNetwork;
using SputnikGame.LWorld;
using SputnikGame.LWorld.LTileEntities;
using SputnikGameExample;
using Xunit;

namespace SputnikGame.Tests
{
    /// <summary>
    /// One test per game job, each with a fresh connected player. Each runs the example's job,
    /// which does the steps and checks their results, and adds only the cases the example does
    /// not take.
    /// </summary>
    public class GameJobTests
    {
        private readonly ExampleClient _client;

        public GameJobTests()
        {
            ExampleContent.Register();
            _client = new ExampleClient(new ExampleServer());
        }

        [Fact]
        public void SlotClicksSplitAndMergeStacks()
        {
            Assert.True(Program.Stacks(_client));

            // A given stack fills empty slots up to the item's own limit: one Klein star a slot.
            _client.ServerPlayer.GiveStack(new UItemStack(UItems.KleinStarEin, 3));
            Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal(1, _client.ServerPlayer.InventoryHotBar.GetStack(i)?.StackSize));

            // Shift-moving the held stack's kind from an empty slot moves nothing.
            _client.ServerPlayer.SetItemStack(new UItemStack(UItems.Coal, 2));
            _client.ServerPlayer.SlotClick(5, UContainer.ArgLeftClick, UContainer.FuncShiftHeldTypesToTargetInventory, _client.ServerPlayer.Container, false);
            Assert.Equal(2, _client.ServerPlayer.HeldStack?.StackSize);
        }

        [Fact]
        public void RegisteredShapedAndShapelessRecipesCraft()
        {
            Assert.True(Program.Crafting(_client));
        }

        [Fact]
        public void FabricatorCraftsFromAWrittenPlan()
        {
            Assert.True(Program.Fabricator(_client));
        }

        [Fact]
        public void FurnaceSmeltsWithFuelOverTicks()
        {
            Assert.True(Program.Furnace(_client));
        }

        [Fact]
        public void TabletLearnsAnItemMakesItFromEmcAndChargesAKleinStar()
        {
            Assert.True(Program.Transmutation(_client));
        }

        [Fact]
        public void VaultStoresAStack()
        {
            Assert.True(Program.Vault(_client));
        }

        [Fact]
        public void ItemGeneratorMakesAnItemWithAffixes()
        {
            Assert.True(Program.ItemGenerator());
        }

        [Fact]
        public void StackRoundTripsThroughNbt()
        {
            Assert.True(Program.Nbt());

            // A tagged stack and its clone are equal, so a hash set finds one by the other.
            var named = new UItemStack(UItems.KleinStarZwei);
            named.SetDisplayName("Spare Star");
            Assert.Contains(named.Clone, new System.Collections.Generic.HashSet<UItemStack> { named });
        }

        [Fact]
        public void ClientAndServerPacketsAreBuiltAndReadBack()
        {
            Assert.True(Program.Packets(_client));

            // Two held items dragged over three empty slots give no share, so nothing moves.
            _client.ServerPlayer.Inventory.Clear();
            _client.ServerPlayer.SetItemStack(new UItemStack(UItems.Coal, 2));
            _client.SendPacket(UGameClientPackets.CreatePacketShiftDrag(_client, new[] { 1, 2, 3 }, 0));
            Assert.Equal(2, _client.ServerPlayer.HeldStack?.StackSize);
            Assert.Null(_client.ServerPlayer.Inventory.GetStack(0));
        }

        [Fact]
        public void AStarFindsAPathAroundAWall()
        {
            Assert.True(Program.PathFinding());
        }

        [Fact]
        public void ARaceSetsACharactersStatsAndLevellingRaisesThem()
        {
            Assert.True(Program.RpgData());
        }

        [Fact]
        public void WorldKeepsBlocksTileEntitiesAndEntitiesThroughASave()
        {
            Assert.True(Program.World(_client));

            // A saved machine whose kind is no longer registered is skipped; the others still load.
            var world = new UWorld(_client.ServerGame, 4, 2, 2);
            world.TileEntities.Set(0, UTileEntities.CreateTileEntity(_client.ServerGame, world, 0, UTileEntities.Furnace.Id));
            var nbt = new NbtTagCompound();
            world.TileEntities.WriteToNbt(nbt);
            var stale = new NbtTagCompound();
            stale.SetUInt("Id", 12345u);
            stale.SetInt("Pos", 1);
            stale.SetTag("Data", new NbtTagCompound());
            nbt.GetTagList("TileEntities").AppendTag(stale);
            var loaded = new UWorld(_client.ServerGame, 4, 2, 2);
            loaded.TileEntities.ReadFromNbt(nbt);
            Assert.NotNull(loaded.TileEntities.Get(0));
        }

        [Fact]
        public void DieResultsKeepTheirRollThroughBinary()
        {
            Assert.True(Program.Dice());

            Assert.NotEqual(new UDie(6, 3, UDieType.Hit), new UDie(6, 3, UDieType.Miss));
            Assert.Equal("Die roll:2", new UDie(2, -1, UDieType.Miss).ToString());
            Assert.Equal(UDieType.Error, UDie.StringToDieType(UDie.DieTypeToString((UDieType)9)));
        }

        [Fact]
        public void ChatColourCodesAreLookedUpAndStripped()
        {
            Assert.True(Program.ChatColours(_client));

            string text = UChatColor.Parse("GOLD") + "Gold &zstays &" + UChatColor.Red + "red";
            Assert.Equal("Gold &zstays &red", UChatColor.StripColor(text));
            Assert.Equal("lime", UChatColor.Name(UChatColor.ColorCodes[10]));
            Assert.Equal("Lime", UChatColor.BinaryCodeToEnglishName(1 << 10));
        }
    }
}
