/*
 * Static class with an empty static constructor and no other members.
 */
using block;
using floor;
using UnityEngine;

namespace floor
{
    public static class RoomList
    {
        static RoomList()
        {
        }
    }
}
