/*
 * Base for screens shown one at a time. Open closes whichever panel is held in the static
 * currentPanel, which all subclasses share, through its virtual Close.
 */
using UnityEngine;

public class PanelBase : MonoBehaviour
{
    public static PanelBase currentPanel;

    // Open the panel
    public virtual void Open() {
        if ( currentPanel != null ) { currentPanel.Close(); }
        gameObject.SetActive( true );
        currentPanel = this;
    }

    // Close The panel
    public virtual void Close() {
        gameObject.SetActive( false );
    }
}
