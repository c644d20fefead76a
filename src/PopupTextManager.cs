/*
 * Spawns a TextBonus popup under container; the popup runs its own scale animation and destroys
 * itself.
 */
using UnityEngine;

public class PopupTextManager : Singleton<PopupTextManager>
{
    [SerializeField]
    private TextBonus textBonus;
    [SerializeField]
    private Transform container;

    public void SpawnText (string _text, Vector3 worldPos) {
        var bonus = Instantiate<TextBonus>(textBonus);

        bonus.transform.SetParent(container.transform, false);

        bonus.Init(_text);
    }
}
