using System.Collections.Generic;
using UnityEngine;

//works more as a plugin for the game console than a true module. we'll get there.
public class questToken_module
{
	List<string> questTokens;

    public questToken_module()
	{
		// object initiation steps below: 
		registerWithConsole(); //object knows the console. :P
	}

	public string takeCommand(List<string> command)
	{
		Debug.Log(command[0]);
		return executeCommand(command);
	}

	// registers itself with console so console knows what commands to listen for to trigger this object.
	public void registerWithConsole()
	{
		Debug.Log("Registering with console");
		// tells console to pass "questToken" arguments to this module.
		BRINOLIA_Game_Console._instance.registerCommand("questToken", this.executeCommand);
		questTokens = new List<string>(); // initiate the list of questTokens.
	}

	string executeCommand(List<string> command)
	{
		if(command.Count == 0)
		{
			return "Quest Token system accepts \"add\" and \"remove\" commands, or another string to check if the token exists.";
		}

		string returnString = "no command found";
		string verb = command[0];

		if (verb.Equals ("add")) {
			if (command.Count > 1) {
				questTokens.Add (command [1]);
				returnString = ("'" + command [1] + "' was added to quest tokens.");
			} else {
				returnString = ("new token not found. add a quest token after the 'addToken'");
			}
		} else if (verb.Equals ("remove")) {
			if (command.Count > 1) {
				questTokens.Remove (command [1]);
				returnString = ("'" + command [1] + "' was removed from quest tokens.");
			} else {
				returnString = ("need a token to remove, add a quest token after the 'addToken'");
			}
		} else if(questTokens.Contains(command[0])) {
			returnString = "true";
		} else {
			returnString = "false";
		}
		return returnString;
	}
}
