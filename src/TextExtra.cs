/*
 * Inspector-editable pairing of a UI Text with a list of font sizes.
 */
using UnityEngine.UI;

[System.Serializable]
public class TextExtra
{
    public Text text;
    public int[] fontSize;
}
