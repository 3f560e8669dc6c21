/*
 * Locks itself when opened, so CloseLastPopup leaves it open; the CLOSE event unlocks it and calls
 * ClosePopup.
 */
using UnityEngine;

public class PopupBlank : APopup {

	public enum EVENT
	{
		CLOSE
	}

	void Start () {
		EventManager.AddListener(EVENT.CLOSE, CloseForce);
	}

	public override void Open ()
	{
		base.Open ();
		isLock = true;
	}

	void CloseForce(){
		isLock = false;
		ClosePopup();
	}
}
