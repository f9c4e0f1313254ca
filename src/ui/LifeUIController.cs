/*
 * Shows the current life count as "x N" in this object's GUIText, refreshed every frame.
 */
using core;
using UnityEngine;

namespace ui
{
    public class LifeUIController : MonoBehaviour 
    {
        private GUIText _guiText;

        public void Start()
        {
            _guiText = gameObject.GetComponent<GUIText>();
        }

        public void Update()
        {
            _guiText.text = string.Format("x {0}", Lives.NumLives.ToString());
        }
    }
}
