/*
 * Opens the dialog editor by typing its command into the console, then works the editor window
 * with set, click and edit actions. The checks read the screen under the window's path and the
 * Speakeasy_Main the editor was given. The cases cover loading nodes by button and by name, adding
 * nodes and responses, saving a response's fields to its node, and writing, listing and reloading
 * dialog files in the temporary streaming assets folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
	const string Window = "SpeakeasyEditor/EditorWindow/";

	static Host Open()
	{
		Host host = Scene.New();
		host.Act("key BackQuote", "type speakeasyEditor");
		return host;
	}

	[Fact]
	public void CommandTogglesTheEditorAndNodeButtonsLoadNodes()
	{
		Host host = Open();
		Assert.Equal(new[] { "ENTRY", "WHO" }, Scene.Children(host.editor.nodeListArea.transform));
		host.Act("click NodeList/ENTRY");
		Assert.Equal("ENTRY", host.Shows(Window + "NodeName"));
		Assert.Equal("Evening, stranger.", host.Shows(Window + "WhatTheySay"));
		Assert.Equal("About that token...", host.Shows(Window + "EditorResponses/2/Text"));
		Assert.Equal(Color.red.ToString(), host.Shows(Window + "EditorResponses/2 colour"));
		Assert.Null(host.Shows(Window + "EditorResponses/1 colour"));
		host.Act("type speakeasyEditor");
		Assert.Null(host.Shows(Window + "NodeName"));
	}

	[Fact]
	public void GoToNodeLoadsAKnownNameOnly()
	{
		Host host = Open();
		// The second, unknown name leaves WHO loaded, as the asserts that follow expect.
		host.Act("set NodeLoad WHO", "click GoToNode", "set NodeLoad nowhere", "click GoToNode");
		Assert.Equal("WHO", host.Shows(Window + "NodeName"));
		Assert.Equal("Back.", host.Shows(Window + "EditorResponses/0/Text"));
	}

	[Fact]
	public void NewNodeIsAddedLoadedAndReachableFromTheDialog()
	{
		Host host = Open();
		host.Act("set NewNodeName CELLAR", "click NewNode");
		Assert.Equal("CELLAR", host.Shows(Window + "NodeName"));
		Assert.Equal("SAMPLE TEXT", host.Shows(Window + "WhatTheySay"));
		Assert.Equal("Goodbye", host.Shows(Window + "EditorResponses/0/Text"));
		// The new node is reached through a response of ENTRY. The chain points response 0 of
		// ENTRY at CELLAR, closes the editor and the console, opens the dialog with Space, picks
		// that response and waits for CELLAR's text to scroll in.
		host.Act("click NodeList/ENTRY", "edit 0", "set LeadingNode CELLAR", "click SaveResponse",
			"type speakeasyEditor", "key BackQuote", "key Space", "click Responses/0", "wait 3");
		Assert.Equal("SAMPLE TEXT", host.Shows("Speakeasy/Dialog/NpcSpeech"));
	}

	[Fact]
	public void ResponsesAreAddedEditedSavedAndFollowed()
	{
		Host host = Open();
		host.Act("click NodeList/WHO", "click NewResponse");
		Assert.Equal("Goodbye.", host.Shows(Window + "EditorResponses/1/Text"));
		host.Act("set WhatTheySay Who's asking?", "click SaveResponse");
		// With no response opened by edit, SaveResponse leaves the node's text as it was.
		Assert.Equal("Just a face on a quad.", host.speakeasy.getNode("WHO").nodeText);
		host.Act("edit 1");
		Assert.Equal("Goodbye.", host.Shows(Window + "ResponseSay"));
		Assert.Equal("GOODBYE", host.Shows(Window + "LeadingNode"));
		host.Act("set ResponseSay Give me a token.", "set LeadingNode ENTRY", "set ExecuteCode questToken add four",
			"set Requirement questToken one", "set WhatTheySay Who's asking?", "click SaveResponse");
		Speakeasy_node who = host.speakeasy.getNode("WHO");
		Speakeasy_node.Response saved = who.responses[1];
		Assert.Equal("Who's asking?", who.nodeText);
		Assert.Equal(("Give me a token.", "ENTRY", "questToken add four", "questToken one"),
			(saved.responseSay, saved.leadingNode, saved.executeCode, saved.requirement));
		Assert.Equal("Give me a token.", host.Shows(Window + "EditorResponses/1/Text"));
		host.Act("click EditorResponses/1");
		Assert.Equal("ENTRY", host.Shows(Window + "NodeName"));
		Assert.Equal("true", host.console.ExecuteCommand("questToken four"));
	}

	[Fact]
	public void FilesAreSavedListedAndLoadedBack()
	{
		Host host = Open();
		string folder = Application.streamingAssetsPath + "/speakeasy/";
		// A file that isn't JSON is written beside the dialogs, and the listing asserted below
		// holds only the .json files.
		File.WriteAllText(folder + "notes.txt", "not a dialog");
		host.Act("set NewNodeName CELLAR", "click NewNode", "set SaveAs mine", "click SaveFile", "click ListFiles");
		string saved = host.speakeasy.saveSpeakeasyJSON();
		Assert.Equal(saved, File.ReadAllText(folder + "mine.json"));
		// The names are sorted because the order in which the files are listed isn't asserted.
		Assert.Equal(new[] { "default.json", "mine.json" }, Scene.Children(host.editor.filesLayoutArea.transform).OrderBy(name => name));
		host.Act("click Files/default.json");
		Assert.Equal(new[] { "ENTRY", "WHO" }, host.speakeasy.allNodes());
		host.Act("click Files/mine.json");
		Assert.Equal(new[] { "ENTRY", "WHO", "CELLAR" }, host.speakeasy.allNodes());
		Assert.Equal(saved, host.speakeasy.saveSpeakeasyJSON());
	}
}
