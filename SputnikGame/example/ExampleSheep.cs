using SputnikGame.LWorld;
using SputnikGame.LWorld.LEntities;

namespace SputnikGameExample
{
    /// <summary>
    /// The host's creature: on every world update it walks one cell east, unless the block there
    /// does not let it pass or the world ends.
    /// </summary>
    public class ExampleSheep : UEntity
    {
        public override string Name => "sheep";

        public override void OnUpdate(UWorld world)
        {
            int x = (int)PositionX + 1;
            int y = (int)PositionY;
            int z = (int)PositionZ;
            if (world.IsCoordinateValid(x, y, z) && world.GetTile(x, y, z).GetBlock().IsPassable(this))
                PositionX = x;
        }
    }
}
