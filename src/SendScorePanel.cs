/*
 * Score entry screen that shows the floored score. On Done it posts the three chosen letters and
 * the score as JSON to the server, then opens the leaderboard once the request finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Text;

public class SendScorePanel : PanelBase
{
    [SerializeField]
    private Text score, firstLetter, secondLetter, thirdLetter;
    [SerializeField]
    private Button doneButton;


    static string ServeService = "leaderboard/add_result";


    public override void Open()
    {
        base.Open();

        score.text = Mathf.FloorToInt(GameManager.Instance.score).ToString();
        doneButton.enabled = true;
    }

    public void OnDoneButton()
    {
        // The button stays disabled until the next Open, so repeated taps send one request.
        doneButton.enabled = false;
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);

        StartCoroutine(SendScore());
    }

    IEnumerator SendScore()
    {
        var content = new JSONObject();
        // The name is the three letter labels joined, e.g. "A", "B", "C" gives "ABC".
        content["user_name"] = firstLetter.text + secondLetter.text + thirdLetter.text;
        content["score"] = Mathf.FloorToInt(GameManager.Instance.score);
        content["date"] = 999;

        // Passing a body makes WWW send a POST. The leaderboard opens afterward whatever the
        // response.
        WWW www = new WWW(GameManager.SERVER_IP + ServeService, Encoding.UTF8.GetBytes(content.ToString()));
        yield return www;

        Debug.Log("response " + www.text);

        MenuManager.Instance.leaderboardPanel.Open();
    }
}
