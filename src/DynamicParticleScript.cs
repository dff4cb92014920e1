using UnityEngine;

/// <summary>
/// Holder for dynamically instantiated prefabs used to track that prefab properly.
/// </summary>
public class DynamicParticleScript : MonoBehaviour {

}
