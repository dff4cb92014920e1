/*
 * Translates a UI Text at Start and again on each LanguageChanged event. The key is the inspector
 * key when one is set, otherwise the Text's initial content, and the handler is removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.LanguageSystem;
using Assets.Scripts.LocalizationSystem;

public class TranslateTextBehaviour : MonoBehaviour 
{
    [SerializeField] private string _optionalTranslationKey = null;

    private Text _textField;

    private string _translationKey;

    void Start () 
    {
        _textField = GetComponent<Text>();

        if (!string.IsNullOrEmpty(_optionalTranslationKey))
        {
            _translationKey = _optionalTranslationKey;
        }
        else
        {
            _translationKey = _textField.text;
        }

        var translation = _translationKey.Translate();

        //  Force null reference and word key check
        if (!string.IsNullOrEmpty(translation) && string.Equals(translation, _optionalTranslationKey))
        {
            translation = _textField.text.Translate();
        }

        _textField.text = translation;

        LocalizationManager.LanguageChanged += OnLanguageChanged;
    }

    void OnDestroy()
    {
        LocalizationManager.LanguageChanged -= OnLanguageChanged;
    }
    
    void OnLanguageChanged()
    {
        // Translates again from the stored key so the text follows the newly selected language.
        _textField.text = _translationKey.Translate();
    }
}
