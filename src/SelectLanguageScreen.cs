/*
 * Language selection panel that adds nothing to the base panel's opening behaviour.
 */
using UnityEngine;

public class SelectLanguageScreen : GenericPanel
{	
	void Start ()
	{
	}
	
	public override void Open (float fDelay)
	{
		base.Open(fDelay);
	}
}
