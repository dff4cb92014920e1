/*
 * Drives one character portrait button: it swaps the portrait sprite and shows or hides the "new"
 * and "selected" indicator objects. ExecuteInEditMode makes Awake also run in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CharacterPortraitBehaviour : MonoBehaviour
{
    public Button Button;
    [SerializeField] private GameObject _newIndicator;
    [SerializeField] private GameObject _selectedIndicator;
    private Image _buttonImage;

    void Awake()
    {
        // A Button assigned in the inspector is kept; otherwise the one on this GameObject is
        // used.
        if (Button == null)
        {
            Button = GetComponent<Button>();
        }

        // SetPortraitImage writes to this Image, so the GameObject needs an Image component.
        _buttonImage = GetComponent<Image>();
    }

    public void SetPortraitImage(Sprite newImage)
    {
        _buttonImage.sprite = newImage;
    }

    public void SetNewIndicatorState(bool newState)
    {
        _newIndicator.SetActive(newState);
    }

    /// <param name="newState">If true, portrait has to be selected.</param>
    public void SetSelectedIndicatorState(bool newState)
    {
        _selectedIndicator.SetActive(newState);
    }
}
