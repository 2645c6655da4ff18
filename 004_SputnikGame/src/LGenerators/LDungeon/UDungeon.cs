namespace SputnikGame.LGenerators.LDungeon;

/// <summary>
/// One dungeon level as a grid of tile types, filled in by a dungeon generator. Every cell starts
/// as wall, so a generator carves rooms and halls out of solid rock. Cells off the grid read as
/// wall and ignore writes.
/// </summary>
public class UDungeon
{
    private readonly TileType[,] _tiles;

    public int Width { get; }
    public int Height { get; }

    /// <summary>
    /// How deep this level lies; 1 is the first level below the surface.
    /// </summary>
    public int Depth { get; set; }

    public UDungeon(int width, int height)
    {
        Width = width;
        Height = height;
        _tiles = new TileType[width, height];
        Fill(TileType.Wall);
    }

    public TileType this[int x, int y]
    {
        get => IsInside(x, y) ? _tiles[x, y] : TileType.Wall;
        set
        {
            if (IsInside(x, y))
                _tiles[x, y] = value;
        }
    }

    public bool IsInside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < Width && y < Height;
    }

    public void Fill(TileType type)
    {
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                _tiles[x, y] = type;
            }
        }
    }
}
