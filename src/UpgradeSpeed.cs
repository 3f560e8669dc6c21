/*
 * A toggle button that flips UserData.isUpgrade10 and shows the 1x or 10x marker to match. The
 * button itself appears only when UserData.is10x is set, which is checked each time the object is
 * enabled.
 */
using UnityEngine;

public class UpgradeSpeed : MonoBehaviour
{
	public GameObject button;
	public GameObject speed1x;
	public GameObject speed10x;

	void Start()
	{
		UIEventListener.Get(button).onClick = ClickChange;
	}

	void ClickChange(GameObject go)
	{
		if (UserData.Instance.isUpgrade10)
		{
			UserData.Instance.isUpgrade10 = false;
		}
		else
		{
			UserData.Instance.isUpgrade10 = true;
		}
		UpdateState();
	}

	void OnEnable()
	{
		button.SetActive (UserData.Instance.is10x);
		UpdateState ();
	}

	void UpdateState()
	{
		speed1x.SetActive(!UserData.Instance.isUpgrade10);
		speed10x.SetActive(UserData.Instance.isUpgrade10);
	}
}
