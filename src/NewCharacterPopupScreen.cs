/*
 * Popup that activates only the icon for characterIndex, which counts from 1, so 0 shows none. It
 * sends command 2 to its BackPanel before closing.
 */
using UnityEngine;

public class NewCharacterPopupScreen : GenericPanel
{
	public GameObject[] characterIcons;

	public int characterIndex;

	public override void Open(float fDelay)
	{
		base.Open(fDelay);

		for (int i = 0; i < characterIcons.Length; i++)
		{
			characterIcons[i].SetActive((characterIndex - 1) == i);
		}
	}

	public override void Back()
	{
		if ((BackPanel) != null)
		{
			BackPanel.OnExternalMethod(2);
		}

		base.Back();
	}
}
