using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGameExample
{
    /// <summary>
    /// One side of the game as the library sees it: which side it is, how it reaches the other
    /// side, and the player it runs for.
    /// </summary>
    public class ExampleGame : IGame
    {
        public USide Side { get; }
        public IClient Client { get; set; }
        public IServer Server { get; set; }
        public UEntityPlayer Player { get; set; }

        public ExampleGame(USide side)
        {
            Side = side;
        }
    }
}
