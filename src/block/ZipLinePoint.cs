/*
 * Marker component with no members. ZipLine looks for it on children to find a zip line's points.
 */
using UnityEngine;

namespace block
{
    public class ZipLinePoint : MonoBehaviour 
    {
    }
}
