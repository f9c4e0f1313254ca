/*
 * Stores one room block's type, placement, width, entrance and exit heights and name, and rebuilds
 * it as a GameObject from the prefab BlockPrefabs.Get returns for its type, optionally under a
 * parent.
 */
using UnityEngine;
using block;

namespace floor {
public class RoomMemberInfo
{
    public Vector3 position;
    public Vector3 scale;
    public Quaternion rotation;
    public BlockTypes type;
    /// <summary>
    /// The 50 default never survives construction, since the only constructor overwrites it.
    /// </summary>
    public int roomWidth = 50;
    public RoomTransitionHeight entrance;
    public RoomTransitionHeight exit;
    public string roomName;
    
    public RoomMemberInfo(Vector3 position, Vector3 scale, Quaternion rotation, BlockTypes type, int roomWidth, 
                          RoomTransitionHeight entrance, RoomTransitionHeight exit, string roomName)
    {
        this.position = position;
        this.scale = scale;
        this.rotation = rotation;
        this.type = type;
        this.roomWidth = roomWidth;
        this.entrance = entrance;
        this.exit = exit;
        this.roomName = roomName;
    }
    
    public GameObject GetInstantiatedGameObject(GameObject parentObject = null)
    {
        GameObject cloned = GameObject.Instantiate(BlockPrefabs.Get(type), Vector3.zero, 
                                                   rotation) as GameObject;
        cloned.transform.localScale = scale;
        if (parentObject != null)
        {
            cloned.transform.parent = parentObject.transform;
        }
        // Position is applied last and as localPosition, so with a parent it is relative to that
        // parent, and without one it is a world position.
        cloned.transform.localPosition = position;
            return cloned;
    }
}
}
