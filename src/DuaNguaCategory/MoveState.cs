/*
 * Internal three-way move flag for up, down or no movement.
 */
using UnityEngine;

namespace DuaNguaCategory
{
	enum MoveState
	{
		up,
		down,
		none
	}
}
