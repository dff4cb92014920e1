/*
 * Hint view: showing writes the text, activates the container and starts its animator; hiding only
 * deactivates the container and leaves the text as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHintBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject _hintContainer;
    [SerializeField]
    private Text _hintText;
    [SerializeField]
    private Animator _hintAnimatorController;

    public void ShowHintText(string hintText)
    {
        _hintText.text = hintText;
        _hintContainer.SetActive(true);
        _hintAnimatorController.Play(0);
    }

    public void HideHintText()
    {
        _hintContainer.SetActive(false);
    }
}
