/*
 * Marker component with no fields or methods.
 */
using UnityEngine;

namespace block
{
    public class ZipLineMember : MonoBehaviour
    {
    }
}
