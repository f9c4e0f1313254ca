/*
 * Empty marker component used to find a scrollbar's handle object.
 */
using UnityEngine;

namespace ui
{
    public class ScrollbarHandle : MonoBehaviour
    {

    }
}
