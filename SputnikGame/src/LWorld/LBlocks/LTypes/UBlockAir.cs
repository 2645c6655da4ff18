using SputnikGame.LInterfaces;
using Sputnik.LMath;
using SputnikWin.LGraphics;

namespace SputnikGame.LWorld.LBlocks.LTypes
{
    /// <summary>
    /// Represents the air block within the game.
    /// </summary>
    /// <remarks>
    /// This block denotes empty space or air and are not rendered.
    /// </remarks>
    public class UBlockAir : UBlock
    {
        /// <summary>
        /// Represents the air block type within the game.
        /// </summary>
        /// <remarks>
        /// This instance is used to represent empty space in the game world and is not rendered.
        /// </remarks>
        public UBlockAir() : base("Air", "air")
        {
            // With no texture, RegisterTextures has nothing to draw for this block, matching how
            // empty space is never rendered.
            HasNoTexture = true;
            // Keeps air out of BlockStacks, so it never appears in inventory pickers.
            ShowInPickers = false;
            Material = UBlockMaterial.Air;
        }

        /// <summary>
        /// Returns whether the block is transparent
        /// </summary>
        /// <returns>Return true</returns>
        public override bool IsTransparent()
        {
            return true;
        }

        /// <summary>
        /// Returns whether the block is passable
        /// </summary>
        /// <returns>Returns true</returns>
        public override bool IsPassable()
        {
            // Both IsPassable overloads return true, so nothing collides with air, whatever the
            // entity.
            return true;
        }

        /// <summary>
        /// Returns whether the block is passable by an entity
        /// </summary>
        /// <param name="entity">the entity to check</param>
        /// <returns>Returns true</returns>
        public override bool IsPassable(IEntity entity)
        {
            // The entity is ignored; every entity can pass through.
            return true;
        }
    }
}
