namespace Solnelix.Models
{
	public enum EvolutionMaterialType
	{
		Equipment = 1,
		EvolutionMaterial = 2,
	}
}
