/*
 * Converts presses on the left and right buttons into TouchAction(LEFT) or TouchAction(RIGHT),
 * acting only on the press-down event and not the release.
 */
using UnityEngine;


public class GameController : MonoBehaviour
{
    public enum CONTROL
    {
        LEFT,
        RIGHT
    }

    public GameObject btn_left;
    public GameObject btn_right;


    public System.Action<CONTROL> TouchAction;


    void Start()
    {
        UIEventListener.Get(btn_left).onPress = ClickButton;
        UIEventListener.Get(btn_right).onPress = ClickButton;
    }


    void ClickButton(GameObject go, bool isPress)
    {
        if (!isPress)
            return;

        if (go == btn_left)
        {
            if (TouchAction != null)
                TouchAction(CONTROL.LEFT);
        }
        else if (go == btn_right)
        {
            if (TouchAction != null)
                TouchAction(CONTROL.RIGHT);
        }
    }
}
