/*
 * Card suits numbered 0 to 4 starting with Joker; NotUse is -1.
 */
using System;

[Flags]
public enum CardType
{
	NotUse = -1,
	Joker,
	Spades,
	Diamonds,
	Hearts,
	Clovers,
}
