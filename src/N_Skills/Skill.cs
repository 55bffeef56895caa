namespace N_Skills {
	// Skill ids: each name is the id in the skill XML and the prefab name under Resources "Skill/".
	public enum Skill {
		fireBall,
		seismicStrain,
		frostVortex,
		hurricane,
		windCutter,
		bowlingBash,
		swordMastery,
		forceMastery
	}
}
