/*
 * Popup panel that reuses GenericPanel's open, fade and Escape handling unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyNickPopupScreen : GenericPanel
{
}
