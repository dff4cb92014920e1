using UnityEngine;

/// <summary>
/// Класс, отвечающий за визуализацию ноты
/// </summary>
public class NotesParticle : MonoBehaviour {
    /// <summary>
    /// Массив материалов, гарантируется соответствие индексов нот и звука
    /// </summary>
    [SerializeField]
    private Material[] _notesMaterials;

    /// <summary>
    /// Основная система частиц визуального эффекта ноты
    /// </summary>
    [SerializeField]
    private ParticleSystemRenderer _mainParticleSystem;

    /// <summary>
    /// Фоновая система частиц визуального эффекта ноты
    /// </summary>
    [SerializeField]
    private ParticleSystemRenderer _backgorundParticleSystem;

    /// <summary>
    /// Инициализация звука
    /// </summary>
    /// <param name="tone">Нота(звук), по которой ищем необходимые данные</param>
    public void Initialize(int tone)
    {
        // Out-of-range tones are ignored and the previous material stays; an empty array ignores
        // every tone.
        if (tone < 0 || tone >= _notesMaterials.Length)
        {
            return;
        }
        // The array index is the tone number, so array order must follow tone numbering.
        Material toneMaterial = _notesMaterials[tone];
        SetToneMaterial(toneMaterial);
    }

    /// <summary>
    /// Задать материал визуальному объекту
    /// </summary>
    /// <param name="toneMaterial">Материал, соответствующий ноте</param>
    private void SetToneMaterial(Material toneMaterial)
    {
        // Main and background always take the same material, so both layers show the same tone.
        _mainParticleSystem.material  = toneMaterial;
        _backgorundParticleSystem.material  = toneMaterial;
    }
}
