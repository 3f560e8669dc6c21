/*
 * Destroys the scene's own camera when KiwiManager exists, and activates root each time it is
 * enabled.
 */
using UnityEngine;
using DG.Tweening;

public class SceneLobby : SceneBase {

	public GameObject goCamera;

	void Awake(){

		if( KiwiManager.Instance != null )
			Destroy( goCamera );
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();

		root.SetActive( true );
	}
}
