/*
 * Loads the room-editor block prefabs from Resources once, in the static constructor, and serves
 * them by block type. The list's positions are the integer values of BlockTypes, so
 * Get(BlockTypes) is a plain index and the order of the Add calls is the mapping itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace block
{
	/// <summary>
	/// Prefabs for the block types.
	/// WARNING: Do not change the initialization order. Invoke ONLY Get(BlockType type)
	/// </summary>
	public static class BlockPrefabs
	{
		static List<GameObject> s_blockPrefabs;
		
		static BlockPrefabs ()
		{
			s_blockPrefabs = new List<GameObject>();
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/Normal") 			as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/WallJumpable") 	as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/Water") 			as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/MagneticFieldRegion") as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/FansRegion")		as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/ZipLinePoint")		as GameObject);
			// This slot holds null so the entries after it keep their indices; Get for the type
			// whose value is six returns null.
			s_blockPrefabs.Add(null);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/ZipLinePiece")		as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/StarSpawner")		as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/FloorEndTriggerRegion")		as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/EndGenerator")		as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/RoomEditor/StopCameraRegion")	as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/BG/BackgroundPlane1")			as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/BG/BackgroundPlane2")			as GameObject);
			s_blockPrefabs.Add(Resources.Load("Prefabs/BG/BackgroundContainer")		as GameObject);
		}
		
		public static GameObject Get(BlockTypes type)
		{
			return s_blockPrefabs[(int)type];
		}
		
		public static GameObject Get(string typeTag)
		{
			// Enum.Parse matches the member name case-sensitively and throws ArgumentException for
			// a name that is not a member.
			BlockTypes typeOfBlock = (BlockTypes)System.Enum.Parse(typeof(BlockTypes), typeTag);
			return Get(typeOfBlock);
		}
	}
}
