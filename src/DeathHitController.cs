using UnityEngine;

/// <summary>
/// The death hint of the end screen, switched on and off with it.
/// </summary>
public class DeathHitController : MonoBehaviour
{
}
