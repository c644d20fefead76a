/*
 * Pop-up text that sets its label, grows from near zero to full size with an elastic ease, then
 * shrinks back and destroys itself. The whole sequence takes about 0.6 s after Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextBonus : MonoBehaviour
{
    public void Init (string _text) {
        var text = gameObject.GetComponent<UnityEngine.UI.Text>();
        text.text = _text;

        StartCoroutine( Show() );
    }

    IEnumerator Show() {
        transform.localScale = Vector3.one * 0.001f;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one,
                                                "time", 0.2f,
                                                 "easeType", iTween.EaseType.easeOutElastic));
        // The wait starts together with the 0.2 s grow, so the text holds at full size for about
        // 0.2 s.
        yield return new WaitForSeconds(0.4f);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.001f,
                                                "time", 0.15f,
                                                 "easeType", iTween.EaseType.easeInElastic));
        yield return new WaitForSeconds( 0.2f );
        Destroy(gameObject);
    }
}
