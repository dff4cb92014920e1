using UnityEngine;

// Holder for dynamically instantiated prefabs used to track that prefab properly.
public class DynamicParticleMarker : MonoBehaviour {

}
