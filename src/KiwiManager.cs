using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The manager kept across scenes: scene changes, the shared UI camera, the notice popup, music
/// and sound effects.
/// </summary>
public class KiwiManager : MonoBehaviour
{
    public enum SceneName
    {
        SceneTitle,
        SceneLobby,
        SceneGame,
        SceneBoss,
    }

    public static KiwiManager Instance { get; private set; }

    public UICamera uiCamera;
    public NoticePopup noticePopup;
    public AudioSource audioMusic;
    public AudioSource audioSFX;

    /// <summary>
    /// False from Go until the new scene is up.
    /// </summary>
    public bool isLoaded = false;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Applies the saved language before any text is shown.
        Localization.language = GlobalOption.Instance.selectLanguage.ToString();
    }

    void Start()
    {
        Go(SceneName.SceneTitle);
    }

    public void Go(SceneName scene)
    {
        isLoaded = false;
        StopAllCoroutines();
        SceneManager.LoadScene(scene.ToString());
        StartCoroutine(IE_Load(scene.ToString()));
    }

    IEnumerator IE_Load(string name)
    {
        // The load happens at the end of this frame, so the new scene is up from the next one.
        yield return null;
        while (SceneManager.GetActiveScene().name != name)
            yield return null;

        isLoaded = true;
    }

    /// <summary>
    /// Clips are Resources/Sound/<name>. The same music already playing is not restarted.
    /// </summary>
    public void PlayMusic(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
        if (audioMusic.isPlaying && audioMusic.clip != null && clip != null && audioMusic.clip.name == clip.name)
            return;

        audioMusic.clip = clip;
        audioMusic.loop = true;
        audioMusic.Play();
    }

    public void StopMusic()
    {
        audioMusic.Stop();
    }

    public void PlaySFX(string name)
    {
        audioSFX.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name));
    }
}
