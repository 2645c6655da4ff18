/*
 * Formats a character's stats as display text, one newline-terminated line per stat. The
 * single-stat methods compare current, base and maximum values to pick a prefix marker for each
 * number, with "*" as the bad marker. GetBaseStatDisplay, GetStatDisplay and
 * GetStatElementalResistDisplay join those lines in a fixed order. Hit points, mana and power are
 * shifted right by the URpgStats shift constants before display. Race-specific wording for age,
 * health and power comes from stats.RaceData.
 */
using Sputnik.LString;
using Sputnik.LUtils;
using SputnikGame.LRpgCore;
using SputnikGame.LRpgCore.LMagic;
using System;
using System.Linq;

namespace SputnikGame.LUtils;

public static class URpgStatUtils
{
    public static string GetBaseStatDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        // Six attribute lines in this order: constitution, charisma, arcane, strength, dexterity,
        // chi.
        sb.Append(GetBaseStatConDisplay(stats));
        sb.Append(GetBaseStatChaDisplay(stats));
        sb.Append(GetBaseStatArcDisplay(stats));
        sb.Append(GetBaseStatStrDisplay(stats));
        sb.Append(GetBaseStatDexDisplay(stats));
        sb.Append(GetBaseStatChiDisplay(stats));
        return sb.ToString();
    }

    public static string GetBaseStatExperienceDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        sb.Append("Experience: ");
        // At the top level, MaxCharLevel - 1, there is no next threshold, so only the current
        // experience is shown.
        if(stats.Level == URpgStats.MaxCharLevel - 1) { sb.AppendLine(UMathUtils.FormatNumber(stats.Experience)); }
        else sb.AppendLine(UMathUtils.FormatNumber(stats.Experience) + " / " + UMathUtils.FormatNumber(stats.NextExper));
        return sb.ToString();
    }

    public static string GetBaseStatExperienceProgressDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        sb.Append("Experience: ");
        if (stats.Level == URpgStats.MaxCharLevel - 1) { sb.AppendLine("100%"); }
        else sb.AppendLine(((int)UMathUtils.PercentOf(stats.Experience, stats.NextExper)) + "% (To next level)");
        return sb.ToString();
    }

    public static string GetBaseStatStrDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        string magiccolor = "";
        // The base value gets the good marker once it has reached its maximum.
        string baseStr = (stats.HasMaxBaseStrength ? goodcolor : whitecolor) + stats.BaseStrength;
        icolor = whitecolor;
        if (stats.Strength > stats.BaseStrength) icolor = magiccolor;
        // When current is above base, the value takes the magic marker; when below, it takes "*".
        // For example, strength 8 against base 10 is prefixed with "*".
        if (stats.Strength < stats.BaseStrength) icolor = badcolor;
        string cstr = (icolor + stats.Strength);
        sb.AppendLine("Strength: " + cstr + " / " + baseStr);
        return sb.ToString();
    }

    public static string GetBaseStatDexDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        string magiccolor = "";
        string baseDex = (stats.HasMaxBaseDexterity ? goodcolor : whitecolor) + stats.BaseDexterity;
        icolor = whitecolor;
        if (stats.Dexterity > stats.BaseDexterity) icolor = magiccolor;
        // Dexterity uses the same rule as strength: the magic marker above base and "*" below it.
        if (stats.Dexterity < stats.BaseDexterity) icolor = badcolor;
        string cdex = (icolor + stats.Dexterity);
        sb.AppendLine("Dexterity: " + cdex + " / " + baseDex);
        return sb.ToString();
    }

    public static string GetBaseStatChiDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        string magiccolor = "";
        string baseChi = (stats.HasMaxBaseChi ? goodcolor : whitecolor) + stats.BaseChi;
        icolor = whitecolor;
        if (stats.Chi > stats.BaseChi) icolor = magiccolor;
        // Chi follows the same above-base and below-base rule.
        if (stats.Chi < stats.BaseChi) icolor = badcolor;
        string cchi = (icolor + stats.Chi);
        sb.AppendLine("Chi: " + cchi + " / " + baseChi);
        return sb.ToString();
    }

    public static string GetBaseStatConDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        string magiccolor = "";
        string baseCon = (stats.HasMaxBaseConstitution ? goodcolor : whitecolor) + stats.BaseConstitution;
        icolor = whitecolor;
        if (stats.Constitution > stats.BaseConstitution) icolor = magiccolor;
        // Constitution uses the same comparison of current against base.
        if (stats.Constitution < stats.BaseConstitution) icolor = badcolor;
        string ccon = (icolor + stats.Constitution);
        sb.AppendLine("Constitution: " + ccon + " / " + baseCon);
        return sb.ToString();
    }

    public static string GetBaseStatChaDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        string magiccolor = "";
        string baseCha = (stats.HasMaxBaseCharisma ? goodcolor : whitecolor) + stats.BaseCharisma;
        icolor = whitecolor;
        if (stats.Charisma > stats.BaseCharisma) icolor = magiccolor;
        // Charisma picks its marker the same way.
        if (stats.Charisma < stats.BaseCharisma) icolor = badcolor;
        string ccha = (icolor + stats.Charisma);
        sb.AppendLine("Charisma: " + ccha + " / " + baseCha);
        return sb.ToString();
    }

    public static string GetBaseStatArcDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        string magiccolor = "";
        string baseArc = (stats.HasMaxBaseArcane ? goodcolor : whitecolor) + stats.BaseArcane;
        icolor = whitecolor;
        if (stats.Arcane > stats.BaseArcane) icolor = magiccolor;
        // Arcane picks its marker the same way.
        if (stats.Arcane < stats.BaseArcane) icolor = badcolor;
        string carc = (icolor + stats.Arcane);
        sb.AppendLine("Arcane: " + carc + " / " + baseArc);
        return sb.ToString();
    }

    public static string GetBaseStatRaceDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        // The line is labelled "Race", and its value comes from GetClassName.
        sb.AppendLine("Race: " + stats.GetClassName);
        return sb.ToString();
    }

    public static string GetBaseStatAgeDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        // This variant adds the level in parentheses, which the descriptor variant below leaves
        // out.
        sb.AppendLine("Age " + stats.RaceData.GetAgeDisplay(stats) + " (Level: " + stats.Level + ")");
        return sb.ToString();
    }

    public static string GetBaseStatAgeDescriptorDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        sb.AppendLine("Age " + stats.RaceData.GetAgeDisplay(stats));
        return sb.ToString();
    }

    public static string GetBaseStatHealthDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        // Both values are shifted right by HitPointShift, which drops the low bits.
        int maxHP = (stats.MaxHitPoints >> URpgStats.HitPointShift);
        int hp = (stats.HitPoints >> URpgStats.HitPointShift);
        // The "*" marker compares the raw values, so it can appear even when the two shifted
        // numbers print the same.
        if (stats.HitPoints != stats.MaxHitPoints) icolor = badcolor;
        string cHp = (icolor + hp);
        // The percentage gets its own marker, bad below 100.
        icolor = (stats.HitPointsPer < 100 ? badcolor : goodcolor);
        // The counter is formatted as seconds, and the text appears only while Invulnerable is
        // set.
        string invul = UStringUtils.SecondsToTextLong((ulong)stats.InvulnerableCounter);
        sb.AppendLine("Health: " + icolor + stats.HitPointsPer + "% (" + cHp + " / " + maxHP + ")" + (stats.Invulnerable ? " [Invulnerable for " + invul + "]" : ""));
        return sb.ToString();
    }

    public static string GetBaseStatHealthDescriptorDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        // In this descriptor variant, RaceData wording replaces the numbers, and the invulnerable
        // note has no duration.
        sb.AppendLine("Health: " + stats.RaceData.GetHealthDisplay(stats) + (stats.Invulnerable ? " [Invulnerable]" : ""));
        return sb.ToString();
    }

    public static string GetBaseStatManaDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        icolor = (stats.MaxMana > stats.MaxManaBase) ? goodcolor : whitecolor;
        // Max mana takes the good marker when it is raised above MaxManaBase.
        string cmaxMana = (icolor + (stats.MaxMana >> URpgStats.ManaShift));
        int mana = (stats.Mana >> URpgStats.ManaShift);
        // While mana is full, cMana keeps the max-mana marker. It switches to "*" once raw mana
        // differs from the maximum.
        if (stats.Mana != stats.MaxMana) icolor = badcolor;
        string cMana = (icolor + mana);
        icolor = (stats.ManaPer < 100 ? badcolor : goodcolor);
        sb.AppendLine("Mana: " + icolor + stats.ManaPer + "% (" + cMana + " / " + cmaxMana + ")");
        return sb.ToString();
    }

    public static string GetBaseStatPowerDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        icolor = (stats.MaxPower > stats.MaxPowerBase) ? goodcolor : whitecolor;
        int maxPower = (stats.MaxPower >> URpgStats.PowerShift);
        // Power is shown in tenths with one decimal, so a shifted value of 123 prints as 12.3. The
        // "n1" format uses the current culture's separators.
        string cmaxPower = (icolor + (maxPower / 10f).ToString("n1"));
        int power = (stats.Power >> URpgStats.PowerShift);
        if (stats.Power != stats.MaxPower) icolor = badcolor;
        string cpower = (icolor + (power / 10f).ToString("n1"));
        icolor = (stats.PowerPer < 100 ? badcolor : goodcolor);
        sb.AppendLine(stats.RaceData.GetPowerDisplay(stats) + ": " + icolor + stats.PowerPer 
            + "% (" + cpower + " / " + cmaxPower + " " + stats.RaceData.GetPowerDisplay(stats, -1) + ")");
        return sb.ToString();
    }

    public static string GetBaseStatDamageDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string goodcolor = "";
        string whitecolor = "";
        UWeapon weapon = stats.WeaponMeta;
        icolor = whitecolor;
        if (stats.BonusToHit > 0) icolor = goodcolor;
        if (stats.BonusToHit < 0) icolor = badcolor;
        // "%i%%" prints the number followed by a literal percent sign.
        string toHit = UStringUtils.Sprintf("%i%%", stats.ResolvedAccuracy);
        string accuracy = "Accuracy: " + icolor + toHit;
        icolor = whitecolor;
        if (stats.BonusDamage > 0) icolor = goodcolor;
        if (stats.BonusDamage < 0) icolor = badcolor;
        int addDamage = stats.ResolvedMinDamage;
        int addDamage1 = stats.ResolvedMaxDamage;
        var (minMagDmg, maxMagDmg) = stats.MagicDamage.GetDamages();
        addDamage += minMagDmg;
        // Magic damage adds to both ends of the range, so a resolved 3-5 plus magic 1-2 gives
        // "4-7".
        addDamage1 += maxMagDmg;
        string damage = UStringUtils.Sprintf("%i-%i", addDamage, addDamage1);
        // The damage marker follows the sign of BonusDamage and the accuracy marker the sign of
        // BonusToHit. Each stays the white marker at zero.
        sb.AppendLine(stats.DamType.GetMagicName() + " Damage: " + icolor + damage + " (" + accuracy + ")");
        return sb.ToString();
    }

    public static string GetBaseStatArmorDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string badcolor = "*";
        string whitecolor = "";
        string goodcolor = "";
        icolor = whitecolor;
        if (stats.BonusArmorClass > 0) icolor = goodcolor;
        if (stats.BonusArmorClass < 0) icolor = badcolor;
        // The marker follows the sign of BonusArmorClass, but the number shown is
        // CurrentArmorClass.
        int addAC = stats.CurrentArmorClass;
        sb.AppendLine("Armor: " + icolor + addAC);
        return sb.ToString();
    }

    public static string GetBaseStatElementalResistDisplay(URpgStats stats, UMagicId type)
    {
        using UStringBuilder sb = new();
        string icolor = "";
        string whitecolor = "";
        string badcolor = "";
        string goodcolor = "";
        int elemental = stats.ElementalResistances.Get(type);
        int maxElemental = stats.CurrentMaxElementalResistance(type);
        // A value at or above the cap gets the white marker, zero gets the bad one, and anything
        // else gets the good one.
        icolor = (elemental >= maxElemental) ? whitecolor : 
                 (elemental == 0) ? badcolor : 
                 goodcolor;
        // The shown value is capped, so 80 against a cap of 75 prints "75%".
        int armor = (elemental < maxElemental) ? elemental : maxElemental;
        string barmor = UStringUtils.Sprintf("%i%%", armor);
        string name = type.GetMagicName();
        sb.AppendLine(name + ": " + icolor + barmor);
        return sb.ToString();
    }

    public static string GetStatDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        sb.Append(GetBaseStatRaceDisplay(stats));
        sb.Append(GetBaseStatAgeDisplay(stats));
        sb.Append(GetBaseStatExperienceProgressDisplay(stats));
        sb.Append(GetBaseStatHealthDisplay(stats));
        sb.Append(GetBaseStatManaDisplay(stats));
        sb.Append(GetBaseStatPowerDisplay(stats));
        // The six attribute lines come after the race, age, experience and pool lines, and before
        // the point counts, armor and damage.
        sb.Append(GetBaseStatDisplay(stats));
        // The point lines appear only when their count is above zero.
        if (stats.AttributePoints > 0) sb.AppendLine("Attribute Points: " + stats.AttributePoints);
        if (stats.SpellPoints > 0) sb.AppendLine("Spell Points: " + stats.SpellPoints);
        sb.Append(GetBaseStatArmorDisplay(stats));
        sb.Append(GetBaseStatDamageDisplay(stats));
        return sb.ToString();
    }

    public static string GetStatElementalResistDisplay(URpgStats stats)
    {
        using UStringBuilder sb = new();
        // Produces one line per magic in the database, in the order its Values collection
        // enumerates.
        foreach (UMagicId magicType in UMagicDatabase.Magics.Values.Select(c => c.Id))
        {
            sb.Append(GetBaseStatElementalResistDisplay(stats, magicType));
        }
        return sb.ToString();
    }
}
