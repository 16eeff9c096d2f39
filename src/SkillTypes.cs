// The order of the skills window and of the old saves; quest data stores these numbers.
public enum SkillTypes
{
	/// <summary>
	/// Append new skills at the end only, because reordering renumbers stored values.
	/// </summary>
	repairValue,
	repairLimit,
	healChance,
	healAuto,
	shootDistance,
	shootPrecision,
	artefactEnergy,
	artefactPower,
	sailsManeurity,
	sailsSpeed,
	abordageDefence,
	abordageDamage
}
