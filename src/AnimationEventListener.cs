using UnityEngine;

/// <summary>
/// Passes the string of an animation event on to CallString.
/// </summary>
public class AnimationEventListener : MonoBehaviour
{
    public System.Action<string> CallString;

    public void OnAnimationEvent(string value)
    {
        if (CallString != null)
            CallString(value);
    }
}
