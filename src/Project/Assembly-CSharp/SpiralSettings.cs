/*
 * Serializable set of spiral parameters as public fields, from numArms and numPPA to turnSpeed,
 * fade and size.
 */
using System;

[Serializable]
public struct SpiralSettings
{
	public int numArms;

	public int numPPA;

	public float partSep;

	public float turnDist;

	public float vertDist;

	public float originOffset;

	public float turnSpeed;

	public float fade;

	public float size;
}
