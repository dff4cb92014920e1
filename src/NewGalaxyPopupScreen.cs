/*
 * Popup that activates only the icon at galaxyIndex, counted from 0, and sends command 2 to its
 * BackPanel before closing.
 */
using UnityEngine;

public class NewGalaxyPopupScreen : GenericPanel
{
	public GameObject[] galaxyIcons;

	public int galaxyIndex;

	public override void Open(float fDelay)
	{
		base.Open(fDelay);

		for (int i = 0; i < galaxyIcons.Length; i++)
		{
			galaxyIcons[i].SetActive(galaxyIndex == i);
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
