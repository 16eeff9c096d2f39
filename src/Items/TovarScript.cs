/*
 * Tovar holds one item's data as plain public fields: its id and indices, mass, stock rules, icon,
 * slot type, ship and weapon stats and prices. Reserved ids with negative indices mark piastres
 * and random loot kinds. Read-only properties derive a few checks from the slot type and the sell
 * price.
 */
using UnityEngine;

public class Tovar {
    /// <summary>
    /// Each reserved id below is paired with a negative index constant, so these entries sit apart
    /// from non-negative indices.
    /// </summary>
    public const string PiastresId = "piastr";
    public const int PiastresIndex = -2;
    public const string RandomPiastresId = "RandPiastr";
    public const int RandomPiastresIndex = -200;
    public const string RandomArtefactId = "RandArtef";
    public const int RandomArtefactIndex = -201;
    public const string RandomNewLootId = "RandNewLoot";
    public const int RandomNewLootIndex = -202;
    public const string RandomAlcoholId = "Rand_Rum";
    public const int RandomAlcoholIndex = -203;
    public string _ID;
    public int _SysIndex;
    public int _Mass;
    public int _UnvrsalSysIndex;
    public bool _CantThrowAway;
    public bool _LostOnDefeat;
    public bool _LostOnDefeatPrem;
    public bool _AlwaysInStock;
    public bool _AlwaysInStockSet;
    public int _AlwaysInStockFromMonth;
    public int _AlwaysInStockFromDay;
    public int _AlwaysInStockTillMonth;
    public int _AlwaysInStockTillDay;
    public int _IconID;
    public string _IconID_filename;
    public Tovar GetIconHere;
    public Sprite spriteIcon;
    public bool IconLoaded;
    public string _Desc;
    public AWE_global.SlotType _Type;
    public int _PerkSlotCategory;
    public int _RequiredDLC;
    public bool _CanBeRewarded;
    public int _LootSearching;
    public int _TeamMAX;
    public int _TeamXP;
    public int _SlotParus;
    public int _SlotCase;
    public int _SlotCanon;
    public int _PrecissionOnUs;
    public int _TrumExtension;
    public int _Speed;
    public int _Maneur;
    public int _ParusOpening;
    /// <summary>
    /// The attribute covers only _Price; _Price_SELL on the next line stays serializable.
    /// </summary>
    [System.NonSerialized]
    public int_z _Price;
    public int_z _Price_SELL;
    /// <summary>
    /// Only _Price_TOW is excluded from serialization; _Price_TOW_cnt and _Price_TOW_PostEncode
    /// below remain serializable. All three start as empty arrays, not null.
    /// </summary>
    [System.NonSerialized]
    public Tovar[] _Price_TOW = new Tovar[0];
    public int_z[] _Price_TOW_cnt = new int_z[0];
    public string[] _Price_TOW_PostEncode = new string[0];
    public int _ArtefEnergyCost;
    public int _ArtefMagicMax;
    public int _ArtefMagicPow;
    public int _ArtefCulldown;
    public int _CaseHP;
    public int _ParuHP;
    public int _TeamHP;
    public int _ReqEffect_pars;
    public int _ReqEffect_case;
    public int _Def_pars;
    public int _Def_team;
    public int _Def_case;
    public int _RepairCase;
    public int _RepairPars;
    public int _AbordDmg_shoot;
    public int _AbordDamage_min;
    public int _AbordDamage_max;
    public int _distance;
    public int _damage_TYPE;
    public int _damage_case;
    public int _damage_parus;
    public int _damage_team;
    public int _CanonsShootCount;
    public int _ShootZone_Wide;
    public int _Precision;
    public int _ShootZone_PrecisTime;
    public int _ReloadSpeed;
    public int _Rotate_limit;
    public int _Rotate_speed;
    public int _Zoom;
    public int _ScanSpeed;
    public string _ScanPARAMS = string.Empty;

    /// <summary>
    /// True only for the Flag and Fraction slot types.
    /// </summary>
    public bool NeedRotateIcon {
        get {
            return _Type == AWE_global.SlotType.Flag || _Type == AWE_global.SlotType.Fraction;
        }
    }

    /// <summary>
    /// True for exactly three slot types: Officer_Parus, Officer_Abordage and Officer_Canon.
    /// </summary>
    public bool IsOfficer {
        get {
            return _Type == AWE_global.SlotType.Officer_Parus || _Type == AWE_global.SlotType.Officer_Abordage || _Type == AWE_global.SlotType.Officer_Canon;
        }
    }

    /// <summary>
    /// True for eight slot types: Flag, Herb, the decor_ types and Case_color.
    /// </summary>
    public bool IsDecor {
        get {
            return _Type == AWE_global.SlotType.Flag || _Type == AWE_global.SlotType.Herb || _Type == AWE_global.SlotType.decor_nose || _Type == AWE_global.SlotType.Case_color || _Type == AWE_global.SlotType.decor_aura || _Type == AWE_global.SlotType.decor_bort || _Type == AWE_global.SlotType.decor_patch || _Type == AWE_global.SlotType.decor_water;
        }
    }

    /// <summary>
    /// True when the sell price is above zero, or otherwise when the id contains "_free". For
    /// example, an item with sell price 0 and id "sword_free" returns true. Because of
    /// short-circuiting, _ID is only read when the sell price is 0 or less, and it must not be null
    /// then.
    /// </summary>
    public bool CanGetRidOf {
        get {
            return _Price_SELL.Get() > 0 || _ID.Contains("_free");
        }
    }
}
