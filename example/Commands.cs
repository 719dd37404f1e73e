using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs one typed command: delivers the tap, drag or key as Unity's input would, then runs frames
/// of 1/30 s for a second so that the game answers and its animations settle ("wait" runs more).
/// </summary>
public class Commands
{
	public const float FrameTime = 1f / 30f;
	public const string Help = "Commands: tap NAME | cell X Y | slot TYPE | rotate [X Y] DIRECTION | drag FROM TO (X,Y or slot:TYPE or toolbar) | slide NAME VALUE | key NAME | wait SECONDS | look | quit";

	TextWriter output;
	bool quit;
	string achievement = "";

	public Commands(TextWriter output)
	{
		this.output = output;
		EngineHost.Output = line =>
		{
			output.WriteLine(line);
			quit |= line == "Application.Quit";
		};
	}

	/// <summary>
	/// False once the player quits (the quit command or Application.Quit).
	/// </summary>
	public bool Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		switch (words[0].ToLowerInvariant())
		{
			case "tap":
				Tap(Find(string.Join(" ", words.Skip(1))));
				break;
			case "cell":
				Tap(BoardView.Cell(int.Parse(words[1]), int.Parse(words[2])));
				break;
			case "slot":
				Tap(BoardView.Slot(words[1]));
				break;
			case "rotate":
				Tap(BoardView.Rotator(words.Skip(1).ToArray()));
				break;
			case "drag":
				Drag(BoardView.DragPoint(words[1]), BoardView.DragPoint(words[2]));
				break;
			case "slide":
				Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
				break;
			case "key":
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				break;
			case "wait":
				Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				return !quit;
			case "look":
				Look();
				return true;
			case "quit":
				return false;
			default:
				output.WriteLine(Help);
				return true;
		}
		Run(1f);
		return !quit;
	}

	void Run(float seconds)
	{
		for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
		{
			EngineHost.RunFrame(FrameTime);
			AchievementNotification notification = UnityEngine.Object.FindObjectOfType<AchievementNotification>();
			string name = (notification ? notification.names[0].GetComponent<Text>().text : null) ?? "";
			if (name != achievement && name.Length > 0)
			{
				output.WriteLine("Achievement unlocked: " + name);
			}
			achievement = name;
		}
	}

	/// <summary>
	/// A button is clicked when interactable; any other object gets the mouse pressed and released
	/// on it.
	/// </summary>
	void Tap(GameObject target)
	{
		Button button = target.GetComponent<Button>();
		if (button != null)
		{
			if (button.interactable)
			{
				button.onClick.Invoke();
			}
			else
			{
				output.WriteLine(target.name + " is not interactable");
			}
			return;
		}
		EngineHost.SetMousePosition(BoardView.ScreenPoint(target));
		EngineHost.SendMouse(target, "OnMouseDown");
		EngineHost.RunFrame(FrameTime);
		EngineHost.SendMouse(target, "OnMouseUp");
	}

	/// <summary>
	/// Presses on the first object, moves the mouse to the second one's screen point over a few
	/// frames, and releases it there.
	/// </summary>
	void Drag(GameObject from, GameObject to)
	{
		Vector3 start = BoardView.ScreenPoint(from);
		Vector3 end = BoardView.ScreenPoint(to);
		EngineHost.SetMousePosition(start);
		EngineHost.SendMouse(from, "OnMouseDown");
		for (int step = 1; step <= 5; step++)
		{
			EngineHost.RunFrame(FrameTime);
			EngineHost.SetMousePosition(Vector3.Lerp(start, end, step / 5f));
			EngineHost.SendMouse(from, "OnMouseDrag");
		}
		EngineHost.RunFrame(FrameTime);
		EngineHost.SendMouse(from, "OnMouseUp");
	}

	static GameObject Find(string name)
	{
		GameObject found = EngineHost.SceneObjects().FirstOrDefault(go => string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase) && OnScreen(go));
		if (found == null)
		{
			throw new ArgumentException("Nothing named " + name + " is on screen (try look)");
		}
		return found;
	}

	/// <summary>
	/// Active, and not shrunk to nothing by a hide animation.
	/// </summary>
	static bool OnScreen(GameObject go)
	{
		if (!go.activeInHierarchy)
		{
			return false;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.localScale.x == 0f)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The panels shown, every button (with its label and the images it shows) and text on screen,
	/// the sliders, the board while a level is on, and the music.
	/// </summary>
	void Look()
	{
		List<GameObject> shown = EngineHost.SceneObjects().Where(OnScreen).ToList();
		output.WriteLine("Panels: " + string.Join(", ", shown.Where(go => go.name.EndsWith("Panel")).Select(go => go.name)));
		foreach (GameObject go in shown)
		{
			// What is inside a button, slider or achievement is printed with it.
			Transform parent = go.transform.parent;
			while (parent != null && !Item(parent.gameObject))
			{
				parent = parent.parent;
			}
			if (parent != null || go.GetComponentInParent<AchievementNotification>() != null)
			{
				continue;
			}
			Text text = go.GetComponent<Text>();
			Button button = go.GetComponent<Button>();
			Slider slider = go.GetComponent<Slider>();
			if (button)
			{
				output.WriteLine("[" + go.name + "]" + Describe(go) + (button.interactable ? "" : " (not interactable)"));
			}
			else if (slider)
			{
				output.WriteLine(go.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + Describe(go));
			}
			else if (Item(go))
			{
				output.WriteLine(go.name + ":" + Describe(go));
			}
			else if (text && !string.IsNullOrEmpty(text.text))
			{
				output.WriteLine(go.name + ": " + text.text);
			}
		}
		BoardView.Print(output);
		ApplicationModel model = UnityEngine.Object.FindObjectOfType<ApplicationModel>();
		if (model)
		{
			AudioSource music = model.GetComponents<AudioSource>().First(source => source.loop);
			output.WriteLine("Music: " + (music.isPlaying ? music.clip.name + ", volume " + music.volume.ToString("0.00", CultureInfo.InvariantCulture) : "none")
				+ (Screen.fullScreen ? "" : "; windowed"));
		}
	}

	/// <summary>
	/// Buttons, sliders and achievements are printed on one line with what they hold.
	/// </summary>
	static bool Item(GameObject go)
	{
		return go.GetComponent<Selectable>() || go.GetComponent<Achievement>();
	}

	static string Describe(GameObject go)
	{
		string texts = "", images = "";
		foreach (Transform child in go.transform)
		{
			if (!OnScreen(child.gameObject))
			{
				continue;
			}
			Text text = child.GetComponent<Text>();
			Image image = child.GetComponent<Image>();
			if (text && !string.IsNullOrEmpty(text.text))
			{
				texts += " " + text.text;
			}
			else if (image)
			{
				images += (images.Length > 0 ? ", " : "") + (image.sprite ? image.sprite.name : child.name);
			}
			else if (child.GetComponentInChildren<Text>() && !string.IsNullOrEmpty(child.GetComponentInChildren<Text>().text))
			{
				texts += " " + child.name + " " + child.GetComponentInChildren<Text>().text;
			}
		}
		return texts + (images.Length > 0 ? " (" + images + ")" : "");
	}
}
