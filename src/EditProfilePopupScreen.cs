/*
 * Profile editing panel whose Open only forwards to GenericPanel, so it fades in like any other
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditProfilePopupScreen : GenericPanel
{
    void Start()
    {
    }

    public override void Open(float fDelay)
    {
        base.Open(fDelay);
    }
}
