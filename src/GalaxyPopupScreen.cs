/*
 * Panel that, when opened, fills its two texts with the translated name and description of the
 * galaxy stored in GameData.SelectedGalaxy.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.LanguageSystem;

public class GalaxyPopupScreen : GenericPanel
{
    public Text modeNameText;
    public Text modeDescriptionText;
    public Sprite[] modeSprites;

    public override void Open(float fDelay)
    {
        base.Open(fDelay);

        // The +1 maps SelectedGalaxy 0 to the keys "GameplayMode1" and "GalaxyDescription1".
        modeNameText.text = TranslationKeys.GetGalaxyName(GameData.SelectedGalaxy + 1).Translate();
        modeDescriptionText.text = TranslationKeys.GetGalaxyDescription(GameData.SelectedGalaxy + 1).Translate();
    }
}
