/*
 * Holds one immutable set of tool-material stats: a material type, a harvest level (also a
 * material type), a use count, an efficiency, an entity damage value and an enchantability. It
 * gives these stats value equality. Fields are set only in the constructor, so they never change
 * after creation and the hash code stays stable. Equals, GetHashCode and the == and != operators
 * all work from the same six fields, so two separately built instances with matching values act as
 * equal, for example as dictionary keys. The static lookups share no state with instances and
 * build their lists anew on every call, naming the block material types each tool kind is
 * effective against.
 */
#region

using SputnikGame.LInventorySystem.LEnums;

#endregion

namespace SputnikGame.LInventorySystem{
  public class UItemMaterial{
    private readonly UToolMaterialType _type;
    private readonly UToolMaterialType _harvestLevel;
    private readonly int               _maxUses;
    private readonly float             _efficiencyOnProperMaterial;
    private readonly int               _damageVsEntity;
    private readonly int               _enchantability;

    /// <summary>
    /// Builds a new instance on every read, so two reads are never the same reference, though they
    /// compare equal through the value equality below.
    /// </summary>
    public static UItemMaterial Default{
      get{
        return new UItemMaterial(UToolMaterialType.Wood, UToolMaterialType.Stone, 59, 4.0f, 0, 15);
      }
    }

    public UItemMaterial(UToolMaterialType type,
                         UToolMaterialType harvestLevel,
                         int               maxUses,
                         float             efficiencyOnProperMaterial,
                         int               damageVsEntity,
                         int               enchantability){
      _type                       = type;
      _harvestLevel               = harvestLevel;
      _maxUses                    = maxUses;
      _efficiencyOnProperMaterial = efficiencyOnProperMaterial;
      _damageVsEntity             = damageVsEntity;
      _enchantability             = enchantability;
    }

    public UToolMaterialType GetMaterialType(){
      return _type;
    }

    public int GetMaxUses(){
      return _maxUses;
    }

    public float GetEfficiencyOnProperMaterial(){
      return _efficiencyOnProperMaterial;
    }

    public int GetDamageVsEntity(){
      return _damageVsEntity;
    }

    public UToolMaterialType GetHarvestLevel(){
      return _harvestLevel;
    }

    public int GetEnchantability(){
      return _enchantability;
    }

    /// <summary>
    /// Compares all six fields. For finite values, the float test Abs(a - b) &lt; float.Epsilon
    /// passes only when the difference is exactly zero, because float.Epsilon is the smallest
    /// positive float. So efficiency must match exactly. A NaN efficiency makes the result false
    /// against any other instance, even one also holding NaN.
    /// </summary>
    public bool Equals(UItemMaterial other){
      if(other is null){
        return false;
      }

      if(ReferenceEquals(this, other)){
        return true;
      }

      return other._type == _type
          && other._harvestLevel == _harvestLevel
          && other._maxUses == _maxUses
          && System.Math.Abs(other._efficiencyOnProperMaterial - _efficiencyOnProperMaterial) < float.Epsilon
          && other._damageVsEntity == _damageVsEntity
          && other._enchantability == _enchantability;
    }

    /// <summary>
    /// Rejects any object whose runtime type is not exactly UItemMaterial. A derived instance
    /// therefore never equals a base one, even with identical fields, which keeps the comparison
    /// symmetric.
    /// </summary>
    public override bool Equals(object obj){
      if(obj is null){
        return false;
      }

      if(ReferenceEquals(this, obj)){
        return true;
      }

      if(obj.GetType()!=typeof(UItemMaterial)){ return false; }

      return Equals((UItemMaterial)obj);
    }

    /// <summary>
    /// Hashes the same six fields that Equals compares, so equal instances produce equal hashes.
    /// Adding or removing a field in one method needs the same change in the other.
    /// </summary>
    public override int GetHashCode(){
      return Sputnik.LUtils.UMathUtils.CombineHash32(
        _type.GetHashCode(),
        _harvestLevel.GetHashCode(),
        _maxUses.GetHashCode(),
        _efficiencyOnProperMaterial.GetHashCode(),
        _damageVsEntity.GetHashCode(),
        _enchantability.GetHashCode());
    }

    /// <summary>
    /// The static object.Equals returns true when both sides are null and false when only one is.
    /// Otherwise it dispatches to the Equals(object) override, so comparing against null never
    /// throws.
    /// </summary>
    public static bool operator ==(UItemMaterial left, UItemMaterial right){
      return Equals(left, right);
    }

    public static bool operator !=(UItemMaterial left, UItemMaterial right){
      return !Equals(left, right);
    }

    /// <summary>
    /// Each tool lookup fills a new list and returns its contents as an array whose order follows
    /// the Add calls. The pickaxe list holds twelve block material types.
    /// </summary>
    public static SputnikGame.LEnums.UBlockMaterialType[] GetPickaxeMaterialsEffectiveAgainst(){
      Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType> mats =
        new Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType>();
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Rock);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Iron);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Dense);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Anvil);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Piston);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.PistonBreakable);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Sponge);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Sand);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Snow);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Clay);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Cracked);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Silver);

      // Content is read before Clear; reading it afterwards would capture the emptied list.
      SputnikGame.LEnums.UBlockMaterialType[] materials = mats.Content;
      mats.Clear();
      return materials;
    }

    /// <summary>
    /// The hammer list is a five-entry subset of the pickaxe list: Rock, Iron, Dense, Cracked and
    /// Silver.
    /// </summary>
    public static SputnikGame.LEnums.UBlockMaterialType[] GetHammerMaterialsEffectiveAgainst(){
      Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType> mats =
        new Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType>();
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Rock);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Iron);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Dense);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Cracked);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Silver);

      SputnikGame.LEnums.UBlockMaterialType[] materials = mats.Content;
      mats.Clear();
      return materials;
    }

    /// <summary>
    /// Leaves and Trunk also appear in the sickle and shears lists, so blocks of those materials
    /// count as effective for more than one tool kind.
    /// </summary>
    public static SputnikGame.LEnums.UBlockMaterialType[] GetAxeMaterialsEffectiveAgainst(){
      Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType> mats =
        new Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType>();
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Wood);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Leaves);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Trunk);

      SputnikGame.LEnums.UBlockMaterialType[] materials = mats.Content;
      mats.Clear();
      return materials;
    }

    public static SputnikGame.LEnums.UBlockMaterialType[] GetShovelMaterialsEffectiveAgainst(){
      Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType> mats =
        new Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType>();
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Ground);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Grass);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Mycelium);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Grit);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Crumble);

      SputnikGame.LEnums.UBlockMaterialType[] materials = mats.Content;
      mats.Clear();
      return materials;
    }

    /// <summary>
    /// The sickle and shears lookups return the same three entries in the same order, but each
    /// builds its own list, so editing one leaves the other unchanged.
    /// </summary>
    public static SputnikGame.LEnums.UBlockMaterialType[] GetSickleMaterialsEffectiveAgainst(){
      Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType> mats =
        new Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType>();
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Leaves);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Gravel);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Trunk);

      SputnikGame.LEnums.UBlockMaterialType[] materials = mats.Content;
      mats.Clear();
      return materials;
    }

    public static SputnikGame.LEnums.UBlockMaterialType[] GetShearsMaterialsEffectiveAgainst(){
      Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType> mats =
        new Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType>();
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Leaves);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Gravel);
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Trunk);

      SputnikGame.LEnums.UBlockMaterialType[] materials = mats.Content;
      mats.Clear();
      return materials;
    }

    /// <summary>
    /// Returns a one-element array holding only Grit, which the shovel list also contains.
    /// </summary>
    public static SputnikGame.LEnums.UBlockMaterialType[] GetHoeMaterialsEffectiveAgainst(){
      Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType> mats =
        new Sputnik.LGenerics.USafeList<SputnikGame.LEnums.UBlockMaterialType>();
      mats.Add(SputnikGame.LEnums.UBlockMaterialType.Grit);

      SputnikGame.LEnums.UBlockMaterialType[] materials = mats.Content;
      mats.Clear();
      return materials;
    }
  }
}
