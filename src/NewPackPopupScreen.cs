/*
 * Popup that activates only the icon at packIndex, counted from 0, and sends command 2 to its
 * BackPanel before closing.
 */
using UnityEngine;

public class NewPackPopupScreen : GenericPanel
{
	public GameObject[] packIcons;

	public int packIndex;

	public override void Open(float fDelay)
	{
		base.Open(fDelay);

		for (int i = 0; i < packIcons.Length; i++)
		{
			packIcons[i].SetActive(packIndex == i);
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
