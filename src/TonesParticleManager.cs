using UnityEngine;

public class TonesParticleManager : MonoBehaviour {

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
    /// Основная система частиц визуального эффекта контрноты
    /// </summary>
    [SerializeField]
    private ParticleSystemRenderer _mainCounterToneParticleSystem;

    /// <summary>
    /// Фоновая система частиц визуального эффекта контрноты
    /// </summary>
    [SerializeField]
    private ParticleSystemRenderer _backgorundCounterToneParticleSystem;

    /// <summary>
    /// Инициализация звука
    /// </summary>
    /// <param name="tone">Нота(звук), по которой ищем необходимые данные</param>
    public void Initialize(int tone)
    {
        // A negative or past-the-end tone returns early and leaves every renderer's material
        // unchanged.
        if (tone < 0 || tone >= _notesMaterials.Length)
        {
            return;
        }
        // The tone number is used directly as the index, so materials must be ordered by tone.
        Material toneMaterial = _notesMaterials[tone];
        SetToneMaterial(toneMaterial);
    }

    /// <summary>
    /// Задать материал визуальному объекту
    /// </summary>
    /// <param name="toneMaterial">Материал, соответствующий ноте</param>
    private void SetToneMaterial(Material toneMaterial)
    {
        // Only the main and background note renderers change here; the counter-tone renderers keep
        // whatever material they already have.
        _mainParticleSystem.material  = toneMaterial;
        _backgorundParticleSystem.material  = toneMaterial;
    }
}
