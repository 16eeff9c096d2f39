/// <summary>
/// Holds one enemy ship template that ShipListLoader reads: identity, decor indices that default to
/// -1, base stats, ammunition, loot and four artefact slots. Copy makes a memberwise copy but gives
/// the copy its own artefact array, so changing the copy's slots leaves the source intact, while
/// Tovar and Loot references stay shared.
/// </summary>
public class ShipParams
{
    public string ID;
    public string NameLang;
    public int MyArrayNumber;
    public int XP_and_POP;
    public int CaseIndex, CaseDecor, CaseColor;
    public int dcr_nose = -1, dcr_bort = -1, dcr_watr = -1, dcr_aura = -1, dcr_ptch = -1;
    public int _PrecissionOnUs = 100;
    public int Fraction = -1;
    public int Herb;
    public Loot ShipLoot;
    public int Base_Speed;
    public int Base_Parus_Open;
    public int Base_Maneur;
    public int Base_Reload, Base_Precission, Base_Width, Base_Shoot_count;
    public int Base_Abord_min, Base_Abord_max, Base_Abord_rel;
    public int Base_Range;
    public int Base_MaxHP_Case = 10, Base_MaxHP_Paru = 10, Base_MaxHP_Team = 10;
    public int Base_DefCase, Base_DefTeam, Base_DefParu;
    public Tovar Amunition_case, Amunition_paru, Amunition_team;
    public Tovar[] ArtefactOnBoard = new Tovar[4];


    public ShipParams Copy()
    {
        ShipParams copy = (ShipParams)MemberwiseClone();
        if (ArtefactOnBoard != null)
            copy.ArtefactOnBoard = (Tovar[])ArtefactOnBoard.Clone();
        return copy;
    }
}
