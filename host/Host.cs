/*
 * Drives the game from text commands. Start registers the scene builders, loads SceneSplash and
 * calls Engine.Frame once. Execute splits each line into a command word and the rest, then
 * dispatches it. Waits go to Engine.Run. Clicks and presses go through Send, which resolves a path
 * with Find against Engine.Objects and calls Engine.Frame after the message. The show command
 * walks every active root with the recursive Show. Quit returns false, which tells the caller to
 * stop reading input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the Unity player's part: loads the first scene, runs frames at 30 a second of game time and
/// turns typed commands into touches, keys and waits. Everything it and the stand-ins say goes to
/// standard output.
/// </summary>
public class Host
{
    public void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("SceneSplash");
        Engine.Frame();
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public bool Execute(string line)
    {
        // A null separator splits on white space, and the limit of 2 keeps everything after the
        // first word together: "click a b" gives "click" and "a b". A blank line gives no words
        // and is ignored.
        string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "wait":
                float seconds;
                // Invariant culture makes "2.5" parse the same under every locale. A missing or
                // non-numeric argument prints the usage and runs no time.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Console.WriteLine("wait takes seconds: wait 3");
                else Engine.Run(seconds);
                break;
            case "click":
                Send(arg, "OnClick");
                break;
            case "press":
                Send(arg, "OnPress");
                break;
            case "key":
                if (arg != "escape") { Console.WriteLine("the only key is escape"); break; }
                Engine.PressKey(KeyCode.Escape);
                Engine.Frame();
                break;
            case "pause":
            case "resume":
                Engine.Pause(words[0] == "pause");
                break;
            case "show":
                Show();
                break;
            case "quit":
                Engine.Quit();
                return false;
            default:
                Console.WriteLine("commands: wait S, click PATH, press PATH, key escape, pause, resume, show, quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// A path matches when it equals the given text or ends with it right after a slash. So
    /// "btn_battle" matches "LobbyManager/menuBoss/goBoss/btn_battle" but not an object named
    /// "xbtn_battle". Inactive objects are never matched.
    /// </summary>
    static List<GameObject> Find(string path)
    {
        return Engine.Objects.Where(go => go.activeInHierarchy)
            .Where(go => { string p = Engine.Path(go); return p == path || p.EndsWith("/" + path); }).ToList();
    }

    static void Send(string path, string message)
    {
        List<GameObject> found = Find(path);
        if (found.Count == 0) { Console.WriteLine("no active object " + path); return; }
        // An ambiguous path sends nothing. Any one of the listed full paths can be typed instead.
        if (found.Count > 1) { Console.WriteLine("several match " + path + ": " + string.Join(", ", found.Select(Engine.Path))); return; }
        if (message == "OnPress")
        {
            // A press is a full down and up in one command: true, then false, both before the
            // frame runs.
            found[0].SendMessage("OnPress", true);
            found[0].SendMessage("OnPress", false);
        }
        else found[0].SendMessage(message);
        Engine.Frame();
    }

    /// <summary>Prints each active label, slider, toggle, texture and sprite with its value, then the clickable objects.</summary>
    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        List<string> buttons = new List<string>();
        // Walking down from the roots prints the hierarchy in child order, and an inactive object
        // hides its whole subtree.
        foreach (GameObject go in Engine.Objects.Where(o => o.transform.parent == null)) Show(go, buttons);
        Console.WriteLine("buttons: " + string.Join(" ", buttons));
    }

    static void Show(GameObject go, List<string> buttons)
    {
        if (!go.activeInHierarchy) return;
        string path = Engine.Path(go);
        UILabel label = go.GetComponent<UILabel>();
        if (label != null) Console.WriteLine("label   " + path + " = " + label.text);
        UISlider slider = go.GetComponent<UISlider>();
        // The format "0.##" drops trailing zeros: 0.5 prints 0.5, 1 prints 1 and 0.333 prints
        // 0.33.
        if (slider != null) Console.WriteLine("slider  " + path + " = " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        UIToggle toggle = go.GetComponent<UIToggle>();
        if (toggle != null) Console.WriteLine("toggle  " + path + " = " + (toggle.value ? "on" : "off"));
        UITexture texture = go.GetComponent<UITexture>();
        if (texture != null && texture.mainTexture != null) Console.WriteLine("texture " + path + " = " + texture.mainTexture.name);
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) Console.WriteLine("sprite  " + path + " = " + sprite.spriteName + " at " + go.transform.position);
        UIEventListener listener = go.GetComponent<UIEventListener>();
        // Only objects with an onClick or onPress handler count as buttons, and their paths can be
        // passed to click or press.
        if (listener != null && (listener.onClick != null || listener.onPress != null)) buttons.Add(path);
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, buttons);
    }
}
