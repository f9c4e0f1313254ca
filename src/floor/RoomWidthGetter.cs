/*
 * Measures room width as the farthest right edge among the transforms under the "Blocks" object,
 * plus half a unit, truncated to an int.
 */
using System;
using UnityEngine;

namespace floor
{
	public static class RoomWidthGetter
	{
		public static int GetRoomWidth()
		{
			// Needs an object named "Blocks" in the scene, such as the one Cursor creates.
			GameObject container = GameObject.Find("Blocks");
			float maxBlockX = 0;

			Transform[] blockTransforms = container.GetComponentsInChildren<Transform>();
			foreach (var blockTransform in blockTransforms)
			{
				// Assumes each block is centred on its position: a block at x 9.5 with scale 4
				// gives 9.5 + 2 + 0.5 = 12; starting from 0 keeps the result from going negative.
				maxBlockX = Math.Max(maxBlockX,
					blockTransform.position.x + blockTransform.localScale.x / 2.0f + 0.5f);
			}

			return (int) maxBlockX;
		}
	}
}
