// Stand-in for NGUI: widgets, inputs, toggles, grids and panels hold their values and run their callbacks; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 30;
	public Color gradientBottom = Color.white;

	public int finalFontSize
	{
		get { return fontSize; }
	}

	/// <summary>One line per width of text at the font size; nothing is drawn.</summary>
	public Vector2 printedSize
	{
		get
		{
			int length = (text ?? string.Empty).Length * fontSize;
			int lines = Math.Max(1, (length + width - 1) / Math.Max(1, width));
			return new Vector2(Math.Min(length, width), lines * fontSize);
		}
	}
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public UIAtlas atlas;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		NumberPad,
	}

	public enum Validation
	{
		None,
		Integer,
		Float,
		Alphanumeric,
		Username,
		Name,
	}

	string text = string.Empty;
	public KeyboardType keyboardType;
	public Validation validation;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	/// <summary>Typing sets the value and runs onChange, as NGUI does.</summary>
	public string value
	{
		get { return text; }
		set
		{
			if (text == value)
				return;
			text = value ?? string.Empty;
			EventDelegate.Execute(onChange);
		}
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A disabled button turns its collider off, so it can't be clicked.</summary>
	public bool isEnabled
	{
		get { return Collider.enabled; }
		set { Collider.enabled = value; }
	}

	Collider Collider
	{
		get { return GetComponents<Collider>().FirstOrDefault() ?? gameObject.AddComponent<BoxCollider>(); }
	}

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public int group;
	bool state;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool value
	{
		get { return state; }
		set { Set(value); }
	}

	/// <summary>Switches on or off; a toggle in a group switches the others of its group off.</summary>
	public void Set(bool on)
	{
		Set(on, true);
	}

	/// <summary>Without notify, the onChange handlers don't run.</summary>
	public void Set(bool on, bool notify)
	{
		if (state == on)
			return;
		if (on && group != 0)
		{
			Transform top = transform.root;
			foreach (UIToggle other in top.gameObject.GetComponentsInChildren<UIToggle>(true))
				if (other != this && other.group == group && other.state)
					other.Set(false, notify);
		}
		state = on;
		if (!notify)
			return;
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}

	void OnClick()
	{
		if (group != 0)
			Set(true);
		else
			Set(!state);
	}
}

public class UISlider : MonoBehaviour
{
	public float value;
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	public float cellHeight = 200f;

	/// <summary>The children, in order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
			list.Add(t);
		return list;
	}

	public void Reposition()
	{
		repositionNow = false;
	}

	void Update()
	{
		if (repositionNow)
			Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
}

public class UICamera : MonoBehaviour
{
}

/// <summary>Receives the click NGUI's camera sends an object and hands it to the handler set on it.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public object parameter;
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponents<UIEventListener>().FirstOrDefault();
		return listener ?? go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;
	bool oneShot;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	/// <summary>A one-shot delegate is removed after it runs once.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		EventDelegate d = Add(list, callback);
		d.oneShot = oneShot;
		return d;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		Add(list, callback);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.oneShot)
				list.Remove(d);
			d.callback();
		}
	}
}

public static class NGUITools
{
	/// <summary>Clones the prefab under the parent, active, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		go.transform.SetParent(parent.transform);
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
