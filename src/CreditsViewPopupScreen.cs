/*
 * Credits popup that relies entirely on GenericPanel for opening, fading and going back.
 */
using UnityEngine;

public class CreditsViewPopupScreen : GenericPanel
{
}
