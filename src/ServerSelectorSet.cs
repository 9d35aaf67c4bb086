/*
 * A popup whose back handler is empty, so back does nothing while it is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerSelectorSet : Popup
{
    public ServerSelectorSet()
    {
    }

    public override void OnBackClicked()
    {
    }
}
