// The typed commands standing for the player's touches; each one is followed by a frame.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Commands
{
	readonly TextWriter output;

	public Commands(TextWriter output)
	{
		this.output = output;
		EngineHost.Log = output.WriteLine;
	}

	/// <summary>
	/// Runs one command line; false once the game has quit.
	/// </summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		GameObject target;
		try
		{
			switch (words[0])
			{
				case "":
					return true;
				case "tap":
					if ((target = Find(rest, false, out rest)) != null)
						Tap(target);
					break;
				case "toggle":
					if ((target = Find(rest, true, out rest)) != null)
						target.GetComponent<Toggle>().isOn = rest == "on";
					break;
				case "type":
					if ((target = Find(rest, true, out rest)) != null)
						target.GetComponent<InputField>().text = rest;
					break;
				case "swipe":
					EasyTouch.RaiseSwipe(rest == "up" ? EasyTouch.SwipeDirection.Up : EasyTouch.SwipeDirection.Down, new Vector2(Screen.width / 2f, Screen.height / 2f));
					break;
				case "key":
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					break;
				case "answer":
					AndroidDialog.AnswerPending(rest == "yes");
					break;
				case "notify":
					// The player opens a notification from outside the game: the app loses focus, then regains it.
					int split = rest.LastIndexOf(' ');
					EngineHost.SetFocus(false);
					PushService.OpenNotification(rest.Substring(0, split), int.Parse(rest.Substring(split + 1), CultureInfo.InvariantCulture));
					EngineHost.SetFocus(true);
					break;
				case "wait":
					EngineHost.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
					return !EngineHost.QuitRequested;
				case "show":
					target = null;
					if (rest.Length == 0 || (target = Find(rest, false, out rest)) != null)
						Show(target);
					break;
				case "quit":
					EngineHost.Quit();
					return false;
				default:
					output.WriteLine("unknown command: " + line);
					return true;
			}
		}
		catch (Exception e)
		{
			// A failing handler is logged and the frame goes on, as in Unity.
			EngineHost.Log(e.GetType().Name + ": " + e.Message + Environment.NewLine + "  " + e.StackTrace.Split('\n')[0].Trim());
		}
		EngineHost.RunFrame();
		return !EngineHost.QuitRequested;
	}

	/// <summary>
	/// The object at the whole path, or, when a value may follow, at the longest leading path of the words; tail gets the rest.
	/// </summary>
	GameObject Find(string words, bool valueFollows, out string tail)
	{
		for (int end = words.Length; end > 0; end = valueFollows ? words.LastIndexOf(' ', end - 1) : 0)
		{
			GameObject go = GameObject.Find(words.Substring(0, end));
			if (go != null)
			{
				tail = words.Substring(end).Trim();
				return go;
			}
		}
		output.WriteLine("no such object: " + words);
		tail = string.Empty;
		return null;
	}

	static void Tap(GameObject go)
	{
		Button button = go.GetComponent<Button>();
		if (button != null)
		{
			button.onClick.Invoke();
			return;
		}
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		if (trigger == null)
			return;
		foreach (EventTrigger.Entry entry in trigger.triggers)
		{
			if (entry.eventID == EventTriggerType.PointerDown)
				entry.callback.Invoke(new BaseEventData());
		}
	}

	/// <summary>
	/// Prints "path: text" for each active, non-empty Text of the scene, or under root.
	/// </summary>
	void Show(GameObject root)
	{
		foreach (GameObject go in EngineHost.AllObjects)
		{
			Text text = go.GetComponent<Text>();
			if (text == null || !go.activeInHierarchy || string.IsNullOrEmpty(text.text))
				continue;
			string path = go.name;
			bool under = root == null || go == root;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = t.name + "/" + path;
				under |= t.gameObject == root;
			}
			if (under)
				output.WriteLine(path + ": " + text.text);
		}
	}
}
