/*
 * Fetches the leaderboard each time the panel opens and rebuilds up to ten PlayerBracket rows
 * under bracketList. Rows from the previous fetch stay until the response arrives, and are then
 * destroyed before new ones are built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class LeaderboardPanel : PanelBase
{
    [SerializeField]
    private PlayerBracket playerBracket;
    [SerializeField]
    private Transform bracketList;

    private List<PlayerBracket> playerBrackets = new List<PlayerBracket>();
    private string LeaderboardURL = "leaderboard/get_result";

    public override void Open () {
        base.Open();
        StartCoroutine( GetLeaderborad() );
    }

    public void OnBackButton () {
        MenuManager.Instance.mainPanel.Open();
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
    }

    IEnumerator GetLeaderborad () {
        WWW www = new WWW( GameManager.SERVER_IP + LeaderboardURL );
        yield return www;

        // Null if the body is not a JSON array, e.g. when the server is unreachable: no rows then.
        JSONArray res = JSON.Parse( www.text ) as JSONArray;

        // Old rows are removed even when parsing fails, so a bad response leaves the list empty
        // rather than stale.
        foreach (var p in playerBrackets) {
            Destroy( p.gameObject );
        }
        playerBrackets.Clear();
        if (res == null) yield break;

        for (int i = 0; i < res.Count; i++) {
            PlayerBracket bracket = Instantiate<PlayerBracket>(playerBracket);

            // Rank is the 1-based array position, so the server's order decides rank.
            bracket.init(
                (i + 1).ToString()
                , res[i]["username"]
                , res[i]["score"]);

            // Passing false keeps the prefab's local layout under the list instead of its world
            // position.
            bracket.transform.SetParent(bracketList, false);
            playerBrackets.Add(bracket);

            // Stops after the tenth entry, index 9.
            if ( i == 9 ) {
                break;
            }
        }
    }

}
