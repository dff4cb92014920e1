/*
 * Runs an on-screen keyboard for typing a new profile nickname of up to 16 characters. Key buttons
 * call AddLetter with a code: a negative code toggles shift, 35 deletes, and any other code
 * appends a character. Shift relabels the keys between upper and lower case and turns off after
 * one letter. OnAccept rejects an empty or existing name with a popup; otherwise it adds the
 * profile and either returns to the calling panel (as a popup) or selects the profile and moves to
 * nextPanel with a camera transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetNickPopupScreen : GenericPanel
{
    /// <summary>
    /// Static, so its value is shared across instances and openings; Open copies it into nickText.
    /// </summary>
    public static string nickString;
    public Text nickText;
    public AudioSourcesManager audioSourcesManager;
    public GenericPanel emptyNickPopup;
    public GenericPanel sameNickPopup;
    public Text[] alphabetTexts;
    public GenericPanel nextPanel;
    public SpaceCameraScript m_camera;
    public GalaxyRotorScript m_rotor;

    private bool shiftEnabled;

    void PrepareKbrdAlphabet()
    {
        if (shiftEnabled)
        {
            // Key i shows char code i + 65 when shifted (key 0 shows 'A') and i + 97 otherwise
            // (key 0 shows 'a').
            for (int i = 0; i < alphabetTexts.Length; ++i)
                alphabetTexts[i].text = "" + (char)(i + 65);
        } else {
            for (int i = 0; i < alphabetTexts.Length; ++i)
                alphabetTexts[i].text = "" + (char)(i + 97);
        }
    }

    public override void Open(float fDelay) {

        base.Open(fDelay);

        nickText.text = nickString;

        // Every open starts unshifted.
        shiftEnabled = false;
        PrepareKbrdAlphabet();
    }

    public void AddLetter(int letter)
    {
        if (letter < 0)
        {
            shiftEnabled = !shiftEnabled;
            PrepareKbrdAlphabet();
        }
        else if (letter == 35)
        {
            if (nickText.text.Length > 0)
            {
                // Removes the last character; on empty text nothing happens and no sound plays.
                nickText.text = nickText.text.Substring(0, nickText.text.Length - 1);
                if (audioSourcesManager != null)
                {
                    audioSourcesManager.PlaySound(AudioNames.RocketRotorSound01);
                }
            }
        }
        else if (nickText.text.Length < 16)
        {
            // Appends only while the name is under 16 characters. A shifted code is appended as
            // given and shift then turns off; an unshifted code of 40 or more gains 32 (65 becomes
            // 97), and lower codes are appended unchanged.
            if (shiftEnabled)
            {
                nickText.text += (char)(letter);
                shiftEnabled = false;
                PrepareKbrdAlphabet();
            } else if (letter >= 40)
                nickText.text += (char)(letter + 32);
            else
                nickText.text += (char)(letter);

            if (audioSourcesManager != null)
            {
                audioSourcesManager.PlaySound(AudioNames.DDStoneTapSuccess);
            }
        }
    }

    public void OnAccept()
    {
        // nick check
        if (nickText.text.Length <= 0)
        {   // 닉 길이가 0
            if (audioSourcesManager != null)
            {
                audioSourcesManager.PlaySound(AudioNames.ButtonClickFail);
            }
            // Each error popup gets this panel as its back panel, so closing it returns to the
            // keyboard with the text kept.
            emptyNickPopup.BackPanel = this;
            SwitchTo(emptyNickPopup);
            return;
        }
        else if (GameData.FindProfileIndex(nickText.text) >= 0)
        {   // 이미 존재하는 닉
            if (audioSourcesManager != null)
            {
                audioSourcesManager.PlaySound(AudioNames.ButtonClickFail);
            }
            sameNickPopup.BackPanel = this;
            SwitchTo(sameNickPopup);
            return;
        }

        if (isPopup)
        {
            if (audioSourcesManager != null)
            {
                audioSourcesManager.PlaySound(AudioNames.ButtonClickSuccess);
            }

            // As a popup the profile is added but not selected, and the back panel receives
            // commands 1 and 2 before Back.
            GameData.AddProfile(nickText.text);
            BackPanel.OnExternalMethod(1);  // 프로필 추가완료 후 갱신
            BackPanel.OnExternalMethod(2);  // Back 효과
            Back();
        }
        else
        {
            if (audioSourcesManager != null)
            {
                audioSourcesManager.PlaySound(AudioNames.ButtonClickSuccess);
            }

            GameData.AddProfile(nickText.text);
            GameData.SelectProfile(nickText.text);
            BackPanel.OnExternalMethod(1);  // 프로필 추가완료 후 갱신
            
            SwitchTo(nextPanel, 1.5f);

            // nextPanel inherits this panel's back panel, so backing out of it skips the nickname
            // screen.
            nextPanel.BackPanel = BackPanel;

            m_camera.SetState_StartToSelectGalaxy();
            m_rotor.StartFadeIn();
        }
    }
}
