/*
 * Tutorial popup: Initialize sets its text and activates it. Clicking confirm, wired in Start,
 * deactivates it and raises TutorialPopupConfirmed for listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialInfoPopupBehaviour : MonoBehaviour
{
    [SerializeField]
    private Button _confirmButton;
    [SerializeField]
    private Text _tutorialTextField;

    public event Action TutorialPopupConfirmed;

    private void Start()
    {
        _confirmButton.onClick.AddListener(OnConfirmButtonClick);
    }

    public void Initialize(string tutorialText)
    {
        _tutorialTextField.text = tutorialText;

        gameObject.SetActive(true);
    }

    private void OnConfirmButtonClick()
    {
        // Deactivated before the event fires, so a handler that calls Initialize reopens it.
        gameObject.SetActive(false);

        if (TutorialPopupConfirmed != null)
        {
            TutorialPopupConfirmed();
        }
    }
}
