/*
 * Describes a block's physical material: a material type from LEnums.UBlockMaterialType, a
 * hardness, an explosion resistance and a flag saying whether the block can be harvested without a
 * tool. The static properties are expression-bodied, so each read builds a fresh instance; the
 * ones that chain SetHarvestableWithNoTool therefore change only their own new object, never a
 * shared one. Equality and hashing compare all four fields, so two separately built materials with
 * the same values, such as Indestructible and Bedrock, are equal under Equals and ==.
 */
using System;
using Sputnik.LUtils;

namespace SputnikGame.LWorld.LBlocks
{
    /// <summary>
    /// Блоковый материал
    /// </summary>
    public class UBlockMaterial
    {
        /// <summary>
        /// Air
        /// </summary>
        public static UBlockMaterial Air => new(LEnums.UBlockMaterialType.Air);
        /// <summary>
        /// Fire
        /// </summary>
        public static UBlockMaterial Fire => new(LEnums.UBlockMaterialType.Fire);
        /// <summary>
        /// Indestructible
        /// </summary>
        public static UBlockMaterial Indestructible => new(LEnums.UBlockMaterialType.Bedrock, -1, 6E+06f);
        /// <summary>
        /// Bedrock
        /// </summary>
        public static UBlockMaterial Bedrock => new(LEnums.UBlockMaterialType.Bedrock, -1, 6E+06f);
        /// <summary>
        /// Obsidian
        /// </summary>
        public static UBlockMaterial Obsidian => new(LEnums.UBlockMaterialType.Obsidian, 1.5f, 100);
        /// <summary>
        /// DarkMatter
        /// </summary>
        public static UBlockMaterial DarkMatter => new(LEnums.UBlockMaterialType.Rock, 2, 300);
        /// <summary>
        /// RedMatter
        /// </summary>
        public static UBlockMaterial RedMatter => new(LEnums.UBlockMaterialType.DeepRock, 2.5f, 600);
        /// <summary>
        /// Stone
        /// </summary>
        public static UBlockMaterial Stone => new(LEnums.UBlockMaterialType.Stone, 0.5f, 10);
        /// <summary>
        /// Gravel
        /// </summary>
        public static UBlockMaterial Gravel => new(LEnums.UBlockMaterialType.Gravel, 0.6f);
        /// <summary>
        /// Wood
        /// </summary>
        public static UBlockMaterial Wood => new UBlockMaterial(
            LEnums.UBlockMaterialType.Wood, 0.5f).SetHarvestableWithNoTool();
        /// <summary>
        /// Ore
        /// </summary>
        public static UBlockMaterial Ore => new(LEnums.UBlockMaterialType.Ore, 0.5f, 10);
        /// <summary>
        /// Cloth
        /// </summary>
        public static UBlockMaterial Cloth => new UBlockMaterial(
            LEnums.UBlockMaterialType.Cloth, 0.4f).SetHarvestableWithNoTool();
        /// <summary>
        /// Iron
        /// </summary>
        public static UBlockMaterial Iron => new(LEnums.UBlockMaterialType.Iron, 0.8f);
        /// <summary>
        /// Gold
        /// </summary>
        public static UBlockMaterial Gold => new(LEnums.UBlockMaterialType.Gold, 0.8f);
        /// <summary>
        /// Diamond
        /// </summary>
        public static UBlockMaterial Diamond => new(LEnums.UBlockMaterialType.Diamond, 0.8f);
        /// <summary>
        /// Ruby
        /// </summary>
        public static UBlockMaterial Ruby => new(LEnums.UBlockMaterialType.Ruby, 0.8f);
        /// <summary>
        /// GreenSapphire
        /// </summary>
        public static UBlockMaterial GreenSapphire => new(LEnums.UBlockMaterialType.GreenSapphire, 0.8f);
        /// <summary>
        /// BlueSapphire
        /// </summary>
        public static UBlockMaterial BlueSapphire => new(LEnums.UBlockMaterialType.BlueSapphire, 0.8f);
        /// <summary>
        /// Emerald
        /// </summary>
        public static UBlockMaterial Emerald => new(LEnums.UBlockMaterialType.Emerald, 0.8f);
        /// <summary>
        /// Glass
        /// </summary>
        public static UBlockMaterial Glass => new(LEnums.UBlockMaterialType.GlassOpq, 0.4f);
        /// <summary>
        /// Grass
        /// </summary>
        public static UBlockMaterial Grass => new UBlockMaterial(
            LEnums.UBlockMaterialType.Grass, 0.5f).SetHarvestableWithNoTool();
        /// <summary>
        /// Snow
        /// </summary>
        public static UBlockMaterial Snow => new UBlockMaterial(
            LEnums.UBlockMaterialType.Snow, 0.5f).SetHarvestableWithNoTool();
        /// <summary>
        /// Dirt
        /// </summary>
        public static UBlockMaterial Dirt => new UBlockMaterial(
            LEnums.UBlockMaterialType.Dirt, 0.5f).SetHarvestableWithNoTool();
        /// <summary>
        /// Sand
        /// </summary>
        public static UBlockMaterial Sand => new UBlockMaterial(
            LEnums.UBlockMaterialType.Sand, 0.5f).SetHarvestableWithNoTool();
        /// <summary>
        /// Plant
        /// </summary>
        public static UBlockMaterial Plant => new UBlockMaterial(
            LEnums.UBlockMaterialType.Plant, 0).SetHarvestableWithNoTool();
        /// <summary>
        /// PlantBlock
        /// </summary>
        public static UBlockMaterial PlantBlock => new UBlockMaterial(
            LEnums.UBlockMaterialType.Plant2, 0.5f).SetHarvestableWithNoTool();

        /// <summary>
        /// Water
        /// </summary>
        public static UBlockMaterial Water => new(LEnums.UBlockMaterialType.Water);
        /// <summary>
        /// Lava
        /// </summary>
        public static UBlockMaterial Lava => new(LEnums.UBlockMaterialType.Lava);
        
        /// <summary>
        /// Portal
        /// </summary>
        public static UBlockMaterial Portal => new(LEnums.UBlockMaterialType.Portal);

        /// <summary>
        /// Type, hardness and resistance are readonly and set only by the constructors; of the
        /// values that feed Equals and GetHashCode, only the harvest flag below can change after
        /// construction.
        /// </summary>
        private readonly LEnums.UBlockMaterialType _type;
        private readonly float _hardness;
        private readonly float _resistance;

        /// <summary>
        /// Starts as false and changes only through the SetHarvestableWithNoTool overloads; since
        /// GetHashCode includes it, changing it on an instance already used as a hash key changes
        /// that instance's hash.
        /// </summary>
        private bool _harvestableWithNoTool;

        #region Constructors

        /// <summary>
        /// Indestructible material
        /// </summary>
        public UBlockMaterial(LEnums.UBlockMaterialType type)
        {
            // Hardness and resistance are both 0 here; IsIndestructible looks only at the type, so
            // a material from this constructor counts as indestructible only when type is Bedrock.
            _type = type;
            _hardness = 0;
            _resistance = 0;
        }
        /// <summary>
        /// Specifies the hardness and explosive resistance.
        /// <br></br> Explosive Resistance is accepted equal to Hardness * 5
        /// </summary>
        public UBlockMaterial(LEnums.UBlockMaterialType type, float hardness)
        {
            _type = type;
            _hardness = hardness;
            // Resistance is derived as five times the hardness: Gravel passes 0.6 and gets 3.0,
            // Iron passes 0.8 and gets 4.0, Plant passes 0 and gets 0.
            _resistance = hardness * 5;
        }
        /// <summary>
        /// Specifies the hardness and explosive resistance.
        /// </summary>
        public UBlockMaterial(LEnums.UBlockMaterialType type, float hardness, float resistance)
        {
            // Used where resistance is not five times hardness, e.g. Stone gets hardness 0.5 with
            // resistance 10, and Bedrock gets hardness -1 with resistance 6E+06.
            _type = type;
            _hardness = hardness;
            _resistance = resistance;
        }

        #endregion
        
        public virtual LEnums.UBlockMaterialType GetMaterialType() => _type;
        public virtual float GetHardness() => _hardness;
        public virtual float GetResistance() => _resistance;
        /// <summary>
        /// Decided by type alone, so Indestructible and Bedrock qualify while Obsidian, despite
        /// resistance 100, does not.
        /// </summary>
        public virtual bool IsIndestructible() => _type == LEnums.UBlockMaterialType.Bedrock;
   
        /// <summary>
        /// Returns this so it can be chained onto a constructor call, as Wood, Cloth, Grass and the
        /// similar properties do.
        /// </summary>
        public virtual UBlockMaterial SetHarvestableWithNoTool()
        {
            _harvestableWithNoTool = true;
            return this;
        }
        public virtual UBlockMaterial SetHarvestableWithNoTool(bool state)
        {
            _harvestableWithNoTool = state;
            return this;
        }
        public virtual bool IsHarvestableWithNoTool() => _harvestableWithNoTool;

        #region Equals/GetHashCode

        /// <summary>
        /// Compares all four fields; each float pair passes when its difference is below
        /// float.Epsilon, the smallest positive float, which can hold only when the two values are
        /// exactly equal.
        /// </summary>
        public bool Equals(UBlockMaterial other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other._type == _type && 
                   Math.Abs(other._hardness - _hardness) < float.Epsilon &&
                   Math.Abs(other._resistance - _resistance) < float.Epsilon &&
                   other._harvestableWithNoTool == _harvestableWithNoTool;
        }
        /// <summary>
        /// Requires the argument's runtime type to be exactly UBlockMaterial, so an instance of a
        /// derived class never matches through this overload, even with equal fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(UBlockMaterial)) return false;
            return Equals((UBlockMaterial)obj);
        }
        /// <summary>
        /// Combines the hashes of the four fields Equals compares, including the mutable harvest
        /// flag.
        /// </summary>
        public override int GetHashCode()
        {
            return UMathUtils.CombineHash32(_type.GetHashCode(), _hardness.GetHashCode(), _resistance.GetHashCode(), _harvestableWithNoTool.GetHashCode());
        }

        #endregion

        #region == !=

        /// <summary>
        /// object.Equals returns true for the same reference or two nulls, false when only one side
        /// is null, and otherwise calls the left operand's Equals(object) with its exact-type
        /// check.
        /// </summary>
        public static bool operator ==(UBlockMaterial left, UBlockMaterial right)
        {
            return object.Equals(left, right);
        }
        /// <summary>
        /// Negates the same object.Equals call, so a single null operand yields true.
        /// </summary>
        public static bool operator !=(UBlockMaterial left, UBlockMaterial right)
        {
            return !object.Equals(left, right);
        }

        #endregion
    }
}
