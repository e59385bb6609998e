/*
 * Shared instance of a service component, with the same contract as MonoSingleton.
 */
public class BehaviourSingleton<T> : MonoSingleton<T> where T : UnityEngine.MonoBehaviour
{
}
