/*
 * Truncates the input field's text to characterLimit characters during each GUI event, e.g. a
 * limit of 3 turns ABCDE into ABC.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    public class TextBoxLimitLength : MonoBehaviour
    {
        public InputField inputField;
        public int characterLimit;
        public void OnGUI()
        {
            if (inputField.text.Length > characterLimit)
                inputField.text = inputField.text.Remove(characterLimit);
        }
    }
}
