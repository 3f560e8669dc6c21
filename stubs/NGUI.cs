// Stand-in for NGUI: widgets (label, sprite, texture, slider, toggle), the click/press listener,
// the color tween, localization from Resources/Localization.csv, and the few helpers the scripts call.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go) { return NGUITools.AddMissingComponent<UIEventListener>(go); }

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100, height = 100;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public void MakePixelPerfect()
	{
		if (mainTexture == null) return;
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UISlider : MonoBehaviour
{
	public UIWidget foregroundWidget;
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIToggle : MonoBehaviour
{
	public bool value;

	/// <summary>
	/// Clicking only flips the value here. NGUI's UIToggle also handles radio groups and fires
	/// change callbacks.
	/// </summary>
	void OnClick() { value = !value; }
}

public class TweenColor : MonoBehaviour
{
	public Color from = Color.white, to = Color.white;
	public float duration = 1f;
	float factor;
	bool playing;

	public void ResetToBeginning()
	{
		factor = 0f;
		Apply();
	}

	public void PlayForward() { playing = true; }

	/// <summary>
	/// Progress here uses the scaled Time.deltaTime. NGUI tweens ignore the time scale by default,
	/// so they keep running while the game is paused with a time scale of zero.
	/// </summary>
	void Update()
	{
		if (!playing) return;
		factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
		Apply();
		if (factor >= 1f) playing = false;
	}

	void Apply()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}
}

public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;

	void Update()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = color;
	}
}

public class UICamera : MonoBehaviour
{
	public float touchClickThreshold = 40f;
	public float touchDragThreshold = 40f;
}

public class RenderQueueModifier : MonoBehaviour
{
	public enum renderType { front, back }
}

public static class NGUITools
{
	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		if (c == null) c = go.AddComponent<T>();
		return c;
	}
}

public static class Localization
{
	static string[] header;
	static Dictionary<string, string[]> rows;
	static int column = 1;

	public static string language
	{
		get { Load(); return column < header.Length ? header[column] : null; }
		set
		{
			Load();
			int i = header.Length > 1 ? System.Array.IndexOf(header, value, 1) : -1;
			if (i < 1) return;
			column = i;
			Engine.Broadcast("OnLocalize", null);
		}
	}

	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key != null && rows.TryGetValue(key, out row) && column < row.Length && row[column].Length > 0) return row[column];
		return key;
	}

	static void Load()
	{
		if (rows != null) return;
		rows = new Dictionary<string, string[]>();
		header = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		List<string[]> lines = ParseCsv(asset.text);
		if (lines.Count == 0) return;
		header = lines[0];
		for (int i = 1; i < lines.Count; i++)
			if (lines[i][0].Length > 0) rows[lines[i][0]] = lines[i];
	}

	// Fields split by commas; a quoted field may hold commas, line breaks and doubled quotes.
	static List<string[]> ParseCsv(string text)
	{
		List<string[]> lines = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"') sb.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
				else quoted = false;
			}
			else if (ch == '"') quoted = true;
			else if (ch == ',') { fields.Add(sb.ToString()); sb.Clear(); }
			else if (ch == '\n' || ch == '\r')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				fields.Add(sb.ToString()); sb.Clear();
				if (fields.Count > 1 || fields[0].Length > 0) lines.Add(fields.ToArray());
				fields.Clear();
			}
			else sb.Append(ch);
		}
		fields.Add(sb.ToString());
		if (fields.Count > 1 || fields[0].Length > 0) lines.Add(fields.ToArray());
		return lines;
	}
}
