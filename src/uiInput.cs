using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single letter picker that cycles through GameManager.Inputchars, with textIndex wrapping at
/// both ends.
/// </summary>
public class uiInput : PanelBase
{
    [SerializeField]
    private Text uiText;


    // first text index = 0
    private int textIndex;

    private void Start()
    {
        textIndex = 0;
        uiText.text = GameManager.Instance.Inputchars[textIndex].ToString();
    }

    public void OnIncreaseLetter()
    {
        // If Inputchars had 26 characters, index 25 would step to 0.
        textIndex = (textIndex + 1) % GameManager.Instance.Inputchars.Length;
        uiText.text = GameManager.Instance.Inputchars[textIndex].ToString();
    }

    public void OnDecreaseLetter()
    {
        // Below zero the index jumps to the last character, e.g. from 0 to 25 with 26 characters.
        textIndex = ((textIndex-1 < 0)?GameManager.Instance.Inputchars.Length-1:textIndex-1) % GameManager.Instance.Inputchars.Length;
        uiText.text = GameManager.Instance.Inputchars[textIndex].ToString();
    }
}
