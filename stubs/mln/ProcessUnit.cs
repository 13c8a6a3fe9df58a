// Stand-in for mln.ProcessUnit, mln.ProcessUnitFactory and mln.ProcessUnitBank (mln realtime library): the client's
// process units (PU), each with an id, that receive the relay's packets addressed to them.
using System.Collections.Generic;

namespace mln
{
	public abstract class ProcessUnit
	{
		public ulong PUID { get; internal set; }

		protected RelayConnector Relay { get; private set; }

		public void SetRelayConnector(RelayConnector relay)
		{
			Relay = relay;
		}

		internal abstract void Receive(ulong sourcePuid, byte[] packet);

		internal virtual void Update() { }
	}

	public abstract class ProcessUnitFactory
	{
		public abstract ProcessUnit CreateProcessUnit();
	}

	public class ProcessUnitBank
	{
		readonly Dictionary<ulong, ProcessUnit> m_Units = new Dictionary<ulong, ProcessUnit>();
		ulong m_NextId = 1;

		public ulong CreateProcessUnit(ProcessUnitFactory factory, bool threaded)
		{
			if (factory == null) return ProcessUnitManager.INVALID_PUUID;
			var unit = factory.CreateProcessUnit();
			if (unit == null) return ProcessUnitManager.INVALID_PUUID;
			unit.PUID = m_NextId++;
			m_Units.Add(unit.PUID, unit);
			return unit.PUID;
		}

		public ProcessUnit GetProcessUnitFromId(ulong puid)
		{
			ProcessUnit unit;
			return m_Units.TryGetValue(puid, out unit) ? unit : null;
		}

		public void Update()
		{
			foreach (var unit in new List<ProcessUnit>(m_Units.Values)) unit.Update();
		}
	}
}
