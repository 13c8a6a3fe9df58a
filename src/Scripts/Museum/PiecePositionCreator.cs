/*
 * Supplies fixed local positions for puzzle pieces on boards of 6, 12 or 20 pieces.
 * MuseumPictureItemController.SetData uses them to place each piece relative to its parent. Each
 * table is built on its first request and cached in a static field, so every later call for the
 * same size returns the same array instance.
 */
using UnityEngine;

public class PiecePositionCreator
{
	static private Vector3[] m_Size6;

	static private Vector3[] m_Size12;

	static private Vector3[] m_Size20;

	/// <summary>
	/// Sizes other than 6, 12 and 20 return null, so a painting's piece count must be one of those.
	/// </summary>
	static public Vector3[] Get(int size)
	{
		switch (size)
		{
		case 6:
			return CreateSize6();
		case 12:
			return CreateSize12();
		case 20:
			return CreateSize20();
		default:
			return null;
		}
	}

	static private Vector3[] CreateSize6()
	{
		// The null check means the table is built only once. Writing into the returned array would
		// change it for all later callers.
		if (m_Size6 == null)
		{
			m_Size6 = new Vector3[6];
			m_Size6[0] = new Vector3(-171, 71, 10);
			m_Size6[1] = new Vector3(0, 99, 10);
			m_Size6[2] = new Vector3(172, 99, 10);
			m_Size6[3] = new Vector3(-148, -98, 11);
			m_Size6[4] = new Vector3(0, -70, 10);
			m_Size6[5] = new Vector3(149, -70, 11);
		}

		return m_Size6;
	}

	static private Vector3[] CreateSize12()
	{
		if (m_Size12 == null)
		{
			m_Size12 = new Vector3[12];
			m_Size12[0] = new Vector3(-193, 113, 10);
			m_Size12[1] = new Vector3(-62, 132, 10);
			m_Size12[2] = new Vector3(68, 113, 12);
			m_Size12[3] = new Vector3(176, 132, 10);
			m_Size12[4] = new Vector3(-176, 0, 10);
			m_Size12[5] = new Vector3(-62, 0, 10);
			m_Size12[6] = new Vector3(68, 0, 10);
			m_Size12[7] = new Vector3(193, 0, 10);
			m_Size12[8] = new Vector3(-193, -113, 10);
			m_Size12[9] = new Vector3(-62, -131, 10);
			m_Size12[10] = new Vector3(68, -113, 12);
			m_Size12[11] = new Vector3(175, -131, 10);
		}

		return m_Size12;
	}

	static private Vector3[] CreateSize20()
	{
		// Entry i is the position of piece i, whose sprite SetData names with i + 1, so entry 0
		// belongs to piece_a01.
		if (m_Size20 == null)
		{
			m_Size20 = new Vector3[20];
			m_Size20[0] = new Vector3(-206, 135, 10);
			m_Size20[1] = new Vector3(-105, 149, 10);
			m_Size20[2] = new Vector3(0, 135, 10);
			m_Size20[3] = new Vector3(104, 149, 10);
			m_Size20[4] = new Vector3(207, 135, 10);
			m_Size20[5] = new Vector3(-192, 47, 10);
			m_Size20[6] = new Vector3(-105, 47, 10);
			m_Size20[7] = new Vector3(1, 47, 10);
			m_Size20[8] = new Vector3(104, 47, 10);
			m_Size20[9] = new Vector3(193, 47, 10);
			m_Size20[10] = new Vector3(-207, -55, 10);
			m_Size20[11] = new Vector3(-105, -55, 10);
			m_Size20[12] = new Vector3(0, -55, 10);
			m_Size20[13] = new Vector3(104, -55, 10);
			m_Size20[14] = new Vector3(207, -55, 10);
			m_Size20[15] = new Vector3(-192, -148, 10);
			m_Size20[16] = new Vector3(-105, -134, 10);
			m_Size20[17] = new Vector3(0, -148, 10);
			m_Size20[18] = new Vector3(104, -134, 10);
			m_Size20[19] = new Vector3(193, -148, 10);
		}

		return m_Size20;
	}
}
