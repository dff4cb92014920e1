/*
 * Shows the sprites in _stateSprites on an Image one after another, switching every _frameTime
 * seconds (range 0 to 5). A coroutine starts each time the component is enabled; an empty array
 * starts nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpriteCyclerBehaviour : MonoBehaviour
{
    [SerializeField] private Sprite[] _stateSprites;
    [SerializeField] private Image _targetImage;
    [SerializeField] [Range(0, 5)] private float _frameTime = 0.5f;

    private int _currentStateIndex = 0;

    #region Unity lifetime
    void OnEnable()
    {
        if (_stateSprites.Length == 0) return;
        // Falls back to an Image on the same object when none is assigned.
        if (_targetImage == null) _targetImage = GetComponent<Image>();

        StartCoroutine(CyclerCoroutine());
    }

    private IEnumerator CyclerCoroutine()
    {
        while (true)
        {
            _targetImage.sprite = _stateSprites[_currentStateIndex];
            _currentStateIndex += 1;
            
            // Wraps to the start; with 3 sprites the order is 0, 1, 2, 0. The index is kept
            // between enables, so cycling picks up where it stopped.
            if(_currentStateIndex >= _stateSprites.Length)
                _currentStateIndex = 0;

            yield return new WaitForSeconds(_frameTime);
        }
    }
    #endregion
}
