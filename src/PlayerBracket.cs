/*
 * One leaderboard row: init writes the rank, name and score strings into three serialized Text
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerBracket : MonoBehaviour
{
    [SerializeField] private Text position;
    [SerializeField] private Text name;
    [SerializeField] private Text score;

    public void init(string _pos, string _name, string _score)
    {
        position.text = _pos;
        name.text = _name;
        score.text = _score;
    }

}
