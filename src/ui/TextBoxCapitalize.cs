/*
 * Upper-cases the input field's text on every GUI event, using invariant culture rules.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    public class TextBoxCapitalize : MonoBehaviour
    {
        public InputField inputField;
        public void OnGUI()
        {
            inputField.text = inputField.text.ToUpperInvariant();
        }
    }
}
