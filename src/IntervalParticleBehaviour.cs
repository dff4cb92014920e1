using UnityEngine;

/// <summary>
/// Класс отвечающий за отображение визаульного эффекта за хорошо или плохо спетый промежуток
/// </summary>
public class IntervalParticleBehaviour : MonoBehaviour {

    /// <summary>
    /// Система частиц
    /// </summary>
    [SerializeField]
    private ParticleSystem _particleSystem;
    #region Открытые методы

    /// <summary>
    /// Запустить визуальный эффект за проигрывание промежутка
    /// </summary>
    /// <param name="intervalMissValue">Процент недоигранного интервала, 
    ///                                 если не задан, то выводим эффект хорошо</param>
    public void InitializeParticle(float intervalMissValue = float.NaN)
    {
        // NaN never equals itself, so the "not given" default needs IsNaN; NaN means a well-sung
        // interval.
        if (float.IsNaN(intervalMissValue))
        {
            InitializeGoodParticle(_particleSystem);
        }
        else
        {
            InitializeBadParticle(_particleSystem, intervalMissValue);
        }
        // Play comes after the colour and size are set, so the effect starts with them.
        _particleSystem.Play();
    }

    #endregion

    #region Закрытые методы

    /// <summary>
    /// Задать визуальный эффект за хорошо проигранный промежуток
    /// </summary>
    private void InitializeGoodParticle(ParticleSystem localParticleSystem)
    {
        localParticleSystem.startColor = Color.green;
    }

    /// <summary>
    /// Задать визуальный эффект за плохо проигранный промежуток
    /// </summary>
    private void InitializeBadParticle(ParticleSystem localParticleSystem, float intervalMissValue)
    {
        // The size stays scaled after the call, so calls stack. For example, 0.5 twice leaves a
        // quarter of the original size, and 0 makes particles invisible.
        localParticleSystem.startSize *= intervalMissValue;
        localParticleSystem.startColor = Color.red;
    }

    #endregion
}
