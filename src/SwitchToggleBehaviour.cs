/*
 * Switches between two images on each pointer click, starting with the first one shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwitchToggleBehaviour : MonoBehaviour, IPointerClickHandler
{
    #region Unity editor fields
    [SerializeField] private GameObject _firstToggleImage;
    [SerializeField] private GameObject _secondToggleImage;
    #endregion

    #region Unity lifetime
    void Start ()
    {
        _firstToggleImage.SetActive(true);
        _secondToggleImage.SetActive(false);
	}
    #endregion

    #region Class methods
    public void OnPointerClick(PointerEventData eventData)
    {
        _firstToggleImage.SetActive(!_firstToggleImage.activeSelf);
        // Reads the first image's state after the flip above, so the second image always ends
        // opposite to it.
        _secondToggleImage.SetActive(!_firstToggleImage.activeSelf);
    }
    #endregion
}
