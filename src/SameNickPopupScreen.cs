/*
 * Panel with no behavior beyond the base GenericPanel open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SameNickPopupScreen : GenericPanel
{
    void Start()
    {
        
    }

    public override void Open(float fDelay)
    {
        base.Open(fDelay);
    }
}
