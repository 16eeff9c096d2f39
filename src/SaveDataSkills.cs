/*
 * Stores the twelve skill levels kept in a save, one field per SkillTypes member, and reads them
 * by enum value through GetSkillLevel. Summ walks every SkillTypes value through that same lookup,
 * so a member without a case adds 0 to the total. ResetValues sets all twelve fields back to 0.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class SaveDataSkills : SaveDataBase
{
	public int_z repairValue = new int_z(0);

	public int_z repairLimit = new int_z(0);

	public int_z healChance = new int_z(0);

	public int_z healAuto = new int_z(0);

	public int_z shootDistance = new int_z(0);

	public int_z shootPrecision = new int_z(0);

	public int_z artefactEnergy = new int_z(0);

	public int_z artefactPower = new int_z(0);

	public int_z sailsManeurity = new int_z(0);

	public int_z sailsSpeed = new int_z(0);

	public int_z abordageDefence = new int_z(0);

	public int_z abordageDamage = new int_z(0);

	/// <summary>
	/// Newtonsoft.Json skips this, so the total is not written to the save but recomputed on each
	/// read: shootDistance 3 and sailsSpeed 2, all else 0, give 5.
	/// </summary>
	[JsonIgnore]
	public int Summ
	{
		get
		{
			int sum = 0;
			foreach (SkillTypes type in Enum.GetValues(typeof(SkillTypes)))
			{
				sum += GetSkillLevel(type);
			}
			return sum;
		}
	}

	public int GetSkillLevel(SkillTypes type)
	{
		switch (type)
		{
		case SkillTypes.repairValue:
			return repairValue;
		case SkillTypes.repairLimit:
			return repairLimit;
		case SkillTypes.healChance:
			return healChance;
		case SkillTypes.healAuto:
			return healAuto;
		case SkillTypes.shootDistance:
			return shootDistance;
		case SkillTypes.shootPrecision:
			return shootPrecision;
		case SkillTypes.artefactEnergy:
			return artefactEnergy;
		case SkillTypes.artefactPower:
			return artefactPower;
		case SkillTypes.sailsManeurity:
			return sailsManeurity;
		case SkillTypes.sailsSpeed:
			return sailsSpeed;
		case SkillTypes.abordageDefence:
			return abordageDefence;
		case SkillTypes.abordageDamage:
			return abordageDamage;
		// A number outside the enum cast to SkillTypes lands here and reads as level 0.
		default:
			return 0;
		}
	}

	public void ResetValues()
	{
		repairValue = 0;
		repairLimit = 0;
		healChance = 0;
		healAuto = 0;
		shootDistance = 0;
		shootPrecision = 0;
		artefactEnergy = 0;
		artefactPower = 0;
		sailsManeurity = 0;
		sailsSpeed = 0;
		abordageDefence = 0;
		abordageDamage = 0;
	}
}
