using UnityEngine;

/// <summary>
/// Holds what the game tells its web services: the client version and the signed-in player id.
/// </summary>
public class Kiwi_WWW : MonoBehaviour
{
    public static Kiwi_WWW Instance { get; private set; }

    public float clientVersion = 1.0f;
    /// <summary>
    /// Set on sign-in.
    /// </summary>
    public string userId = string.Empty;

    void Awake()
    {
        Instance = this;
    }
}
