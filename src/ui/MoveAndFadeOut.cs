/*
 * Drifts the object by a fixed step each frame and, in the last 0.1 seconds of its lifetime, fades
 * its GUIText before destroying the object.
 */
using UnityEngine;

namespace ui
{
    public class MoveAndFadeOut : MonoBehaviour
    {
        public float lifetime = 1.0f;
        public Vector3 velocity = Vector3.up * .001f;

        GUIText _guiText;

        public void Start()
        {
            _guiText = gameObject.GetComponent<GUIText>();
        }

        public void Update()
        {
            transform.position += velocity;


            lifetime -= Time.deltaTime;
            if (lifetime < 0.1f)
            {
                Color c = _guiText.color;
                // Alpha scales with the remaining time, e.g. 0.05 s left gives 0.5.
                c.a = lifetime / .1f;
                _guiText.color = c;
            }

            if (lifetime < 0.0f)
                Destroy(gameObject);
        }
    }
}
