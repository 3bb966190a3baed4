using UnityEngine;

/// <summary>
/// Marks a powerup effect prefab that PlayerController instantiates on the runner.
/// </summary>
public class EffectParticle : MonoBehaviour {
}
