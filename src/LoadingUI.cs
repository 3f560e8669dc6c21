using UnityEngine;

/// <summary>
/// The loading cover shown between SHOW and HIDE; the back key is ignored while it shows.
/// </summary>
public class LoadingUI : MonoBehaviour
{
    public enum EVENT
    {
        SHOW,
        HIDE,
    }

    public static bool isActive = false;

    public GameObject goUI;

    void Start()
    {
        EventManager.AddListener(EVENT.SHOW, Show);
        EventManager.AddListener(EVENT.HIDE, Hide);
        Hide();
    }

    void Show()
    {
        isActive = true;
        goUI.SetActive(true);
    }

    void Hide()
    {
        isActive = false;
        goUI.SetActive(false);
    }
}
