using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

// The Game Console is simply a place to call forth commands from around the app.
// This is for use, mostly to debug and quickly move around scene to scene to test scenarios or
// assets or scripts.

public class BRINOLIA_Game_Console : MonoBehaviour
{
	// define a singleton.
	public static BRINOLIA_Game_Console _instance;

	// define the delegate type for commands
	public delegate string brinoliaConsoleCommand(List<string> dCom);

	// DEBUG READOUT STUFF
	public GameObject readout;
	public Text consoleOutput;
	public InputField consoleInput;
	public KeyCode consoleKey = KeyCode.BackQuote;

	public int commandCycler;
	[SerializeField]
	string[] previousCommands = new string[10];

	// define a list of registered commands:
	Dictionary<string, brinoliaConsoleCommand> registeredCommands =
		new Dictionary<string, brinoliaConsoleCommand>();

	// Instantiate Modules:
	questToken_module questToken;

	// Password bit.
	[Header("Password")]
	[Space(5)]
	public string password = string.Empty;
	bool locked;
	bool purgeReadout = false;

	// Use this for initialization
	void Awake()
	{
		// set singleton
		if (_instance != null)
			Debug.LogError("[BRINOLIA Game Console] Creating multiple instances of a singleton instantiation.");

		_instance = this;
	}

	void Start()
	{
		// An empty password leaves the console open from the start. Any other value locks it until
		// a command exactly equals the password.
		if (password.Equals(string.Empty))
		{
			locked = false;
			consoleOutput.text = "Welcome! Please enter commands";
		}
		else
		{
			locked = true;
			consoleOutput.text = "You have no power here";
		}

		questToken = new questToken_module();

		// These pass through ExecuteCommand like typed input, so with a password set they get the
		// refusal text, which is discarded here.
		ExecuteCommand("questToken add one");
		ExecuteCommand("questToken add two");
	}

	// Update is called once per frame
	void Update()
	{
		// GetKey is true on every frame Return is held. Clearing the field right after submitting
		// makes the empty-text check block repeats.
		if(consoleInput.isFocused && consoleInput.text != string.Empty && Input.GetKey(KeyCode.Return))
		{
			playerCommand(consoleInput.text);
			consoleInput.text = string.Empty;
		}

		if (readout.activeSelf)
		{
			consoleInput.ActivateInputField();
			consoleInput.Select();
		}

		if(purgeReadout == true)
		{
			clearReadout();
			purgeReadout = false;
		}

		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			commandCycler++;
			// Up stops at the first empty slot and wraps to slot 0. With three cached commands,
			// presses go 0, 1, 2, 0.
			if(commandCycler > previousCommands.Length - 1 || previousCommands[commandCycler].Equals(string.Empty))
			{
				commandCycler = 0;
			}
			consoleInput.text = previousCommands[commandCycler];
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			// Down wraps from slot 0 to the last slot, which is 9 for the 10-slot history, even if
			// that slot is empty.
			commandCycler--;
			if(commandCycler < 0)
			{
				commandCycler = previousCommands.Length - 1;
			}
			consoleInput.text = previousCommands[commandCycler];
		}

		if (Input.GetKeyDown(consoleKey))
		{
			toggleConsole();
		}
	}

	void playerCommand(string command)
	{
		// cacheCommand reads consoleInput.text, not the command argument, so it must run before
		// Update clears the field.
		cacheCommand();
		consoleOutput.text += "\n" + command;
		consoleOutput.text += "\n" +  ExecuteCommand(command);
	}
	
	// this is a module for caching commands so that you can modify them/search back in history. useful for command changes. 
	void cacheCommand()
	{
		// Shifts the history down by one. Slot 9 falls off and slot 0 gets the current input.
		for (int s = previousCommands.Length - 1; s >= 0; s--)
		{
			if (s == previousCommands.Length)
			{
				continue; // we cant replace the last one, its lost.
			}

			if (s == 0)
			{
				previousCommands[0] = consoleInput.text;
			}
			else
			{
				previousCommands[s] = previousCommands[s - 1];
			}
		}

		// The next Up press increments this to 0, the newest command.
		commandCycler = -1; // reset the command cycler.
	}

	// this is the ~real~ meat and gravy of the hole procedure. We need to take and compartmentalize the various commands.
	public string ExecuteCommand(string command)
	{
		// The password is only consumed to unlock. It is never run as a command.
		if (locked && !command.Equals(password))
		{
			return "You have no power here.";
		}
		else if (locked && command.Equals(password))
		{
			locked = false;
			return "Password accepted. Welcome!";
		}
		
		if (command.Equals("quit"))
		{
			Application.Quit();
		}
		
		var returnString = "no command found";
		// Splits on single spaces with empty entries kept, so "a  b" gives three tokens. The first
		// token picks the command.
		List<string> commandList = new List<string>(command.Split(new string[] { " " }, System.StringSplitOptions.None));
		
		if (commandList[0].Equals("clear"))
		{
			// Clearing is deferred to the next Update, so the lines playerCommand appends after
			// this returns are wiped too.
			purgeReadout = true;
			returnString = string.Empty;
		}
		else if (commandList[0].Equals("exampleCommand"))
		{
			returnString = "your execution message here. Alternativly, you can call a method that returns a string.";
		}
		else if (registeredCommands.ContainsKey(commandList[0]))
		{
			String sub = commandList[0];
			// Registered handlers get only the arguments, without the command name.
			commandList.RemoveAt(0);
			returnString = registeredCommands[sub](commandList);
		}
		return returnString;
	}

	// Purges the output console to a blank state. 
	void clearReadout()
	{
		Debug.Log("scrubbing console readout");
		consoleOutput.text = string.Empty;
	}

	void toggleConsole()
	{
		readout.SetActive(!readout.activeSelf);
	}

	public void registerCommand(string key, brinoliaConsoleCommand command)
	{
		// Dictionary.Add throws on a duplicate key, so each key can be registered once.
		registeredCommands.Add(key, command);
		Debug.Log(key + " has been registered with the console.");
	}
}
/*
 * HOW TO USE:
 * Take the follwowing, place in scene you want the game console in, select game object and type the following into the debuggie or the build.
 *
 * exampleCommand
 *
 * enter.
 *
 * your game world will either say "you have no power here." or welcome you. assuming an error.
 *
 * this is for use to help debug scenes quickly- commands can be added to later to test out features quickly. think of it as a debug plug in for the scene. add commands at will.
 */
