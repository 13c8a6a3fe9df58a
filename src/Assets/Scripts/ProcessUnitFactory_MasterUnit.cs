/*
 * Supplies new MasterUnit instances as mln process units.
 */
namespace BrimeRo
{
	public class ProcessUnitFactory_MasterUnit : mln.ProcessUnitFactory
	{
		public override mln.ProcessUnit CreateProcessUnit()
		{
			return new MasterUnit();
		}
	}
}
