/*
 * Destroys its own camera when KiwiManager exists, and re-activates root each time it is enabled.
 */
using UnityEngine;


public class SceneGame : SceneBase
{
    public GameObject goCamera;

    void Awake()
    {
        if(KiwiManager.Instance != null)
            Destroy(goCamera);
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        root.SetActive(true);
    }
}
