/*
 * Turns on Android immersive mode once, as soon as this component awakes.
 */
using UnityEngine;

public class KiwiAOS : MonoBehaviour
{
    void Awake()
    {
        SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
    }
}
