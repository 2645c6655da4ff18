using SputnikGame.LInterfaces;
using Sputnik.LMath;
using SputnikWin.LGraphics;

namespace SputnikGame.LWorld.LBlocks.LTypes
{
    /// <summary>
    /// Represents a special block that indicates an error.
    /// </summary>
    /// <remarks>
    /// This block is used as a placeholder for errors or unexpected situations in the game.
    /// </remarks>
    public class UBlockError : UBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UBlockError"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the error block with the name "Error" and the map name "error". 
        /// It also sets the <see cref="UBlock.HasNoTexture"/> property to true and the <see cref="UBlock.ShowInPickers"/> 
        /// property to false. The <see cref="UBlock.Material"/> property is set to UBlockMaterial.Air.
        /// </remarks>
        public UBlockError() : base("Error", "error")
        {
            // Error uses the same texture, picker and material settings as Air, so a bad cell acts
            // like empty space.
            HasNoTexture = true;
            // Keeps the placeholder out of BlockStacks, so players cannot pick it.
            ShowInPickers = false;
            Material = UBlockMaterial.Air;
        }

        /// <summary>
        /// Returns whether the block is transparent
        /// </summary>
        /// <returns>Return true</returns>
        public override bool IsTransparent()
        {
            // Transparent, like Air, so blocks behind a placeholder are still drawn.
            return true;
        }

        /// <summary>
        /// Returns whether the block is passable
        /// </summary>
        /// <returns>Returns true</returns>
        public override bool IsPassable()
        {
            // Passable, so no entity gets stuck on a cell that failed to resolve.
            return true;
        }

        /// <summary>
        /// Returns whether the block is passable by an entity
        /// </summary>
        /// <param name="entity">the entity to check</param>
        /// <returns>Returns true</returns>
        public override bool IsPassable(IEntity entity)
        {
            // The entity is ignored; an error cell never blocks anyone.
            return true;
        }
    }
}
