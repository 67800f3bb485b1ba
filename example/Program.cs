// The host's part, as the Unity scene and player would do it: builds the scene in code, runs the frames
// on the actions read from standard input, one a line, and prints what the screen shows that changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
	public BRINOLIA_Game_Console console;
	public Speakeasy_Main speakeasy;
	public Speakeasy_Editor editor;
	public GameObject player, npc;
	/// <summary>
	/// The screen as last printed, keyed by hierarchy path; Print compares the new screen against
	/// it so only changes are written.
	/// </summary>
	Dictionary<string, string> shown = new Dictionary<string, string>();

	static void Main(string[] args)
	{
		// This is relative to the working directory, and it is set before the Host is built, since
		// AddComponent already sends Awake and the constructor's last frame sends Start.
		Application.streamingAssetsPath = "src/Assets/StreamingAssets";
		// The first argument, if there is one, becomes the console password; otherwise the
		// password is the empty string.
		Host host = new Host(args.Length > 0 ? args[0] : string.Empty);
		host.Print();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				host.Act(line);
			}
			catch (Exception e)
			{
				// A failing action, such as an unknown word, a path with nothing active or a
				// number that won't parse, goes to standard error, and the loop still prints the
				// screen.
				Console.Error.WriteLine(e.Message);
			}
			host.Print();
		}
	}

	public Host(string password)
	{
		// Engine.objects is static, so without this a second Host in one process, as the tests
		// build, would still run and find the objects of the scene before.
		Engine.objects.Clear();
		GameObject consoleObject = new GameObject("Console");
		console = consoleObject.AddComponent<BRINOLIA_Game_Console>();
		console.password = password;
		// Passing RectTransform gives the readout a RectTransform, which the cast below needs; the
		// height of 300 is what the console opens at.
		console.readout = Child("Readout", consoleObject, typeof(RectTransform));
		RectTransform readoutRect = (RectTransform)console.readout.transform;
		readoutRect.sizeDelta = new Vector2(0, 300);
		console.consoleOutput = Child("Output", console.readout).AddComponent<Text>();
		console.consoleInput = Field("Input", console.readout);
		Child("ResizeHandle", console.readout).AddComponent<ResizeConsole>().consoleRectTransform = readoutRect;
		// The readout, dialog panel and editor window start inactive, so Engine.Active skips them
		// and their children, and Find and Screen don't see them until a script turns them on.
		console.readout.SetActive(false);

		GameObject speakeasyObject = new GameObject("Speakeasy");
		speakeasy = speakeasyObject.AddComponent<Speakeasy_Main>();
		speakeasyObject.AddComponent<AudioSource>();
		speakeasy.textScrollBoop = new AudioClip(); // a blank placeholder for the boop.
		speakeasy.dialogPanel = Child("Dialog", speakeasyObject);
		speakeasy.npcSpeechArea = Child("NpcSpeech", speakeasy.dialogPanel).AddComponent<Text>();
		speakeasy.playerResponseLayoutObject = Child("Responses", speakeasy.dialogPanel).transform;
		speakeasy.playerResponseDefault = AddButton("Response", speakeasy.playerResponseLayoutObject.gameObject).gameObject;
		speakeasy.dialogPanel.SetActive(false);

		GameObject editorObject = new GameObject("SpeakeasyEditor");
		editor = editorObject.AddComponent<Speakeasy_Editor>();
		editor.speakeasyMain = speakeasy;
		GameObject window = editor.editorWindow = Child("EditorWindow", editorObject);
		editor.nodeName = Child("NodeName", window).AddComponent<Text>();
		editor.whatTheySayE = Field("WhatTheySay", window);
		editor.responseSayE = Field("ResponseSay", window);
		editor.leadingNodeE = Field("LeadingNode", window);
		editor.executeCodeE = Field("ExecuteCode", window);
		editor.requirementE = Field("Requirement", window);
		editor.nodLoadSpace = Field("NodeLoad", window);
		editor.newNodeNameS = Field("NewNodeName", window);
		editor.saveAs = Field("SaveAs", window);
		editor.playerResponseLayoutObject = Child("EditorResponses", window).transform;
		editor.playerResponseDefault = Template("Response", editor.playerResponseLayoutObject.gameObject);
		editor.nodeListArea = Child("NodeList", window);
		editor.defaultNodeButton = Template("NodeButton", window);
		editor.filesLayoutArea = Child("Files", window);
		editor.fileButton = Template("FileButton", window);
		AddButton("NewResponse", window).onClick.AddListener(editor.NewResponse);
		AddButton("SaveResponse", window).onClick.AddListener(editor.SaveResponse);
		AddButton("NewNode", window).onClick.AddListener(editor.NewNode);
		AddButton("GoToNode", window).onClick.AddListener(editor.GoToNode);
		AddButton("SaveFile", window).onClick.AddListener(editor.saveSpeakeasyFile);
		AddButton("ListFiles", window).onClick.AddListener(editor.populateFileReadout);
		window.SetActive(false);

		player = new GameObject("Player");
		player.AddComponent<CharacterController>();
		player.AddComponent<Simple_FPS_Retro>();
		player.AddComponent<Speakeasy_FPS_Activation>();
		player.AddComponent<Camera>();

		npc = new GameObject("NPC");
		// The player stays at the origin with yaw 0, whose forward is (0, 0, 1), so the NPC stands
		// three units straight ahead.
		npc.transform.position = new Vector3(0, 0, 3);
		npc.AddComponent<Collider>();
		npc.AddComponent<Speakeasy_NPC>().insertionNode = "ENTRY";
		npc.AddComponent<QuadBillboard>();
		// One frame runs here so every component has had Start before the first action or print.
		Engine.Frame();
	}

	static GameObject Child(string name, GameObject parent, params Type[] components)
	{
		GameObject child = new GameObject(name, components);
		child.transform.SetParent(parent.transform);
		return child;
	}

	static InputField Field(string name, GameObject parent) => Child(name, parent).AddComponent<InputField>();

	// a button with its label on a child Text, as Unity's UI builds one.
	static Button AddButton(string name, GameObject parent)
	{
		GameObject button = Child(name, parent);
		Child("Text", button).AddComponent<Text>().text = name;
		return button.AddComponent<Button>();
	}

	static GameObject Template(string name, GameObject parent)
	{
		GameObject template = AddButton(name, parent).gameObject;
		template.SetActive(false);
		return template;
	}

	public void Act(params string[] lines)
	{
		foreach (string line in lines)
		{
			// Split with a count of 2 keeps the rest whole: "set ExecuteCode questToken add four"
			// gives pair "ExecuteCode" and "questToken add four".
			string[] words = line.Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : string.Empty;
			string[] pair = rest.Split(' ', 2);
			switch (words[0])
			{
				case "key":
					Press(Enum.Parse<KeyCode>(rest));
					break;
				case "type":
					// Text is appended only to a focused field that is active, but Return is
					// pressed either way.
					if (InputField.focused != null && InputField.focused.isFocused)
						InputField.focused.text += rest;
					Press(KeyCode.Return);
					break;
				case "set":
					// a click on a field selects all it holds, so what is typed replaces it.
					InputField field = Find<InputField>(pair[0]);
					field.Select();
					field.text = pair.Length > 1 ? pair[1] : string.Empty;
					Engine.Frame();
					break;
				case "click":
					Find<Button>(rest).onClick.Invoke();
					Engine.Frame();
					break;
				case "edit":
					// the scene's listener on a response row's edit control.
					editor.PopulateResponsePanel(Find<Button>("EditorResponses/" + rest).gameObject);
					Engine.Frame();
					break;
				case "hold":
					string[] axis = rest.Split(' ');
					// For "hold Horizontal 1 1" the axis reads 1 for 60 frames and is then put
					// back to 0.
					Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
					Frames(float.Parse(axis[2], CultureInfo.InvariantCulture));
					Input.axes[axis[0]] = 0;
					break;
				case "drag":
					Input.mouseHeld = true;
					// The handle gets pointer-down with the button held, the mouse rises by the
					// given y on the next frame, and on the last frame GetMouseButtonUp is true.
					// mousePosition is never reset, so successive drags add up.
					Find<ResizeConsole>("ResizeHandle").OnPointerDown(new PointerEventData());
					Engine.Frame();
					Input.mousePosition += new Vector3(0, float.Parse(rest, CultureInfo.InvariantCulture), 0);
					Engine.Frame();
					Input.mouseHeld = false;
					Engine.Frame();
					break;
				case "wait":
					Frames(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				default:
					throw new ArgumentException("unknown action: " + line);
			}
		}
	}

	static void Press(KeyCode key)
	{
		// The key is down on the first frame only; the second frame, after the release, empties
		// the frame-before set, so a later press of the same key counts as down again.
		Input.held.Add(key);
		Engine.Frame();
		Input.held.Remove(key);
		Engine.Frame();
	}

	static void Frames(float seconds)
	{
		// Seconds become round(seconds * 60) frames: 0.0167 gives 1 frame, 2.5 gives 150, and
		// anything under about 0.0083 gives none.
		for (int x = 0; x < Math.Round(seconds * 60); x++)
			Engine.Frame();
	}

	// the active component whose hierarchy path ends with name.
	static T Find<T>(string name)
	{
		// The first match in depth-first order wins; the leading slashes match whole names only,
		// so "Input" finds "Console/Readout/Input" and not an object named "NodeInput".
		foreach (GameObject go in Engine.Active())
			if (("/" + PathOf(go)).EndsWith("/" + name) && go.GetComponent<T>() is T found)
				return found;
		throw new ArgumentException("nothing active at " + name);
	}

	static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

	public Dictionary<string, string> Screen()
	{
		Dictionary<string, string> screen = new Dictionary<string, string>();
		foreach (GameObject go in Engine.Active())
		{
			// An InputField overwrites a Text on the same object under the same key, and two
			// active siblings with one name share a key, with the later one winning.
			if (go.GetComponent<Text>() is Text text)
				screen[PathOf(go)] = text.text;
			if (go.GetComponent<InputField>() is InputField field)
				screen[PathOf(go)] = field.text;
			// A button gets a colour entry only when its colour isn't white, so no entry means
			// white.
			if (go.GetComponent<Button>() is Button button && !button.colors.normalColor.Equals(Color.white))
				screen[PathOf(go) + " colour"] = button.colors.normalColor.ToString();
		}
		screen["Console height"] = ((RectTransform)console.readout.transform).sizeDelta.y.ToString();
		foreach (GameObject go in new[] { player, npc })
			screen[go.name] = go.transform.position + " facing " + ((go.transform.yaw % 360 + 360) % 360).ToString("F1");
		return screen;
	}

	void Print()
	{
		Dictionary<string, string> screen = Screen();
		foreach (KeyValuePair<string, string> entry in screen)
			if (!shown.TryGetValue(entry.Key, out string was) || was != entry.Value)
				Console.WriteLine(entry.Key + ": " + entry.Value.Replace("\n", "\n\t"));
		// Keys no longer on the screen, such as the children of a closed panel, are printed as
		// gone.
		foreach (string key in shown.Keys)
			if (!screen.ContainsKey(key))
				Console.WriteLine(key + ": (gone)");
		shown = screen;
	}
}
