/*
 * Edits the Speakeasy dialog nodes held by speakeasyMain at runtime, and is shown and hidden
 * through the console command speakeasyEditor. LoadNode is the hub: it fetches a node, fills the
 * NPC text field, rebuilds one button per response and refreshes the node list. Most edit actions
 * end by calling it so the UI matches the data. Node sets are saved as JSON to, and loaded from,
 * StreamingAssets/speakeasy.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Speakeasy_Editor : MonoBehaviour
{
	public Speakeasy_Main speakeasyMain;
	public Speakeasy_node currentNode;

	public GameObject editorWindow;

	[Header("Node Name")]
	public Text nodeName;

	[Header("Dialog readout")]
	public InputField whatTheySayE;
	public Transform playerResponseLayoutObject;
	public GameObject playerResponseDefault;

	[Header("Response Readouts")]
	public InputField responseSayE;
	public InputField leadingNodeE;
	public InputField executeCodeE;
	public InputField requirementE;

	public InputField nodLoadSpace;
	public InputField newNodeNameS;

	/// <summary>
	/// Index of the response shown in the edit fields, read from its button name; -1 means none is
	/// picked yet, and SaveResponse then does nothing.
	/// </summary>
	int indexOfCurrentResponse = -1;
	/// <summary>
	/// Response is a struct, so this is a copy; edits reach the node only when SaveResponse writes
	/// it back into the list.
	/// </summary>
	public Speakeasy_node.Response currentEditingResponse;

	public GameObject defaultNodeButton;
	public GameObject nodeListArea;

	[Header("File Save Load")]
	public InputField saveAs;
	public GameObject fileButton;
	public GameObject filesLayoutArea;

	void Start()
	{
		// Runs in Start, after the scene's Awake calls, so the console's _instance is already set.
		BRINOLIA_Game_Console._instance.registerCommand("speakeasyEditor", toggleActive);
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void NewResponse()
	{
		Speakeasy_node.Response response = new Speakeasy_node.Response();
		response.responseSay = "Goodbye.";
		response.leadingNode = "GOODBYE";
		response.executeCode = string.Empty;
		response.requirement = string.Empty;
		currentNode.responses.Add(response);
		LoadNode(currentNode.nodeName);
	}

	public void PopulateResponsePanel(GameObject parent)
	{
		// The button name is the response index written by populateResponse; a name that is not a
		// number makes int.Parse throw.
		indexOfCurrentResponse = int.Parse(parent.name);
		Speakeasy_node.Response response = currentNode.responses[indexOfCurrentResponse];
		Debug.Log(response.GetHashCode());

		responseSayE.text = response.responseSay;
		leadingNodeE.text = response.leadingNode;
		executeCodeE.text = response.executeCode;
		requirementE.text = response.requirement;
		currentEditingResponse = response;
		Debug.Log(currentEditingResponse.GetHashCode());
	}

	public void SaveResponse()
	{
		if (indexOfCurrentResponse == -1)
		{
			return;
		}

		currentEditingResponse.responseSay = responseSayE.text;
		currentEditingResponse.leadingNode = leadingNodeE.text;
		currentEditingResponse.executeCode = executeCodeE.text;
		currentEditingResponse.requirement = requirementE.text;

		// The list indexer hands back struct copies, so the edited copy replaces the old entry at
		// the same position.
		currentNode.responses.RemoveAt(indexOfCurrentResponse);
		currentNode.responses.Insert(indexOfCurrentResponse, currentEditingResponse);

		currentNode.nodeText = whatTheySayE.text;
		// Replaces the node stored under its name, or adds it if that name is missing.
		speakeasyMain.overideNode(currentNode);

		LoadNode(currentNode.nodeName);
	}

	public void LoadNode(string nodeKey)
	{
		Speakeasy_node node = speakeasyMain.getNode(nodeKey);
		// Unknown keys, including GOODBYE unless a node has that name, leave the editor on the
		// current node.
		if (node == null)
		{
			return;
		}
		currentNode = node;
		setNpcSpeech();
		setResponses();
		nodeName.text = currentNode.nodeName;
		populateNodeList();
	}

	void setNpcSpeech()
	{
		whatTheySayE.text = currentNode.nodeText;
	}

	void setResponses()
	{
		clearResponses();
		for (int x = 0; x < currentNode.responses.Count; x++)
		{
            GameObject responseButton = populateResponse(currentNode.responses[x], x);
			
			// check for requirements to allow 
			if (currentNode.responses[x].requirement != string.Empty)
			{
				// The editor shows every response but turns it red when any part of its
				// requirement does not answer true. For example, with tokens one and two, the
				// requirement questToken one|questToken three gives true and then false, so the
				// button goes red.
				string[] splitCode = currentNode.responses[x].requirement.Split(new string[] { "|" }, System.StringSplitOptions.None);
				for (int y = 0; y < splitCode.Length; y++)
				{
					string response = BRINOLIA_Game_Console._instance.ExecuteCommand(splitCode[y]);
					Debug.Log("node load test: " + response);
					if (response.Equals("true"))
					{
                        continue;
					}
					else
					{
                        ColorBlock cb = responseButton.GetComponent<Button>().colors;
                        cb.normalColor = Color.red;
                        responseButton.GetComponent<Button>().colors = cb;
					}
				}
			}
		}
	}

	public void ExecuteNodeCode(string code)
	{
		// Each part between | is sent as its own console command and its reply is dropped; an
		// empty code string still sends one empty command.
		string[] splitCode = code.Split(new string[] { "|" }, System.StringSplitOptions.None);

		for (int x = 0; x < splitCode.Length; x++)
		{
			BRINOLIA_Game_Console._instance.ExecuteCommand(splitCode[x]);
		}
	}

	GameObject populateResponse(Speakeasy_node.Response response, int index)
	{
		GameObject newResponse = Instantiate(playerResponseDefault, playerResponseLayoutObject);
		newResponse.name = index.ToString();
		newResponse.GetComponentInChildren<Text>().text = response.responseSay;
		string leadingNode = response.leadingNode;
		// The listener keeps this copy of the response, so later edits affect the button only
		// after the responses are rebuilt.
		newResponse.GetComponent<Button>().onClick.AddListener(
			delegate { ExecuteNodeCode(response.executeCode); LoadNode(leadingNode); });
		newResponse.SetActive(true);
        return newResponse;
	}

	void populateInactiveResponse(Speakeasy_node.Response response, int index)
	{
		GameObject newResponse = Instantiate(playerResponseDefault, playerResponseLayoutObject);
		newResponse.name = index.ToString();
		newResponse.GetComponentInChildren<Text>().text = response.responseSay;
		string leadingNode = response.leadingNode;
		newResponse.GetComponent<Button>().onClick.AddListener(delegate { ExecuteNodeCode(response.executeCode); LoadNode(leadingNode); });
		ColorBlock cb = newResponse.GetComponent<Button>().colors;
		cb.normalColor = Color.red;
		newResponse.GetComponent<Button>().colors = cb;
		newResponse.SetActive(true);
	}

	void clearResponses()
	{
		for (int x = 0; x < playerResponseLayoutObject.childCount; x++)
		{
			// Child 0 is kept; Destroy takes effect after the frame, so childCount and the indices
			// stay fixed during the loop.
			if(x == 0)
			{
				continue;
			}
			Destroy(playerResponseLayoutObject.GetChild(x).gameObject);
		}
	}

	public void NewNode()
	{
		Speakeasy_node newNode = new Speakeasy_node();
		Speakeasy_node.Response newResponse = new Speakeasy_node.Response();
		
		// addNewNode adds to a Dictionary, so a name that already exists throws instead of
		// replacing the node.
		newNode.nodeName = newNodeNameS.text;
		newNode.nodeText = "SAMPLE TEXT";
		newResponse.responseSay = "Goodbye";
		newResponse.leadingNode = "GOODBYE";
		newResponse.executeCode = string.Empty;
		newResponse.requirement = string.Empty;
		newNode.responses.Add(newResponse);

		speakeasyMain.addNewNode(newNode);
		LoadNode(newNode.nodeName);
	}

	public void GoToNode()
	{
		LoadNode(nodLoadSpace.text);
	}

	public string toggleActive(List<string> commands)
	{
		// The arguments are ignored; the node list is rebuilt whether the window opens or closes.
		editorWindow.SetActive(!editorWindow.activeSelf);
		populateNodeList();
		return "Speakeasy Editor toggled";
	}

	public void populateNodeList()
	{
		// clear current list:
		for (int x = 0; x < nodeListArea.transform.childCount; x++)
		{
			Destroy(nodeListArea.transform.GetChild(x).gameObject);
		}

		string[] allNodes = speakeasyMain.allNodes();
		for (int x = 0; x < allNodes.Length; x++)
		{
			GameObject newButton = Instantiate(defaultNodeButton, nodeListArea.transform);
			newButton.name = allNodes[x];
			newButton.GetComponentInChildren<Text>().text = allNodes[x];
			// newButton is declared inside the loop, so each listener loads the node named on its
			// own button.
			newButton.GetComponent<Button>().onClick.AddListener(delegate { LoadNode(newButton.name); });
			newButton.SetActive(true);
		}
	}

	public void populateFileReadout()
	{
		for (int x = 0; x < filesLayoutArea.transform.childCount; x++)
		{
			Destroy(filesLayoutArea.transform.GetChild(x).gameObject);
		}

		string[] files = Directory.GetFiles(Application.streamingAssetsPath + "/speakeasy/");
		for (int x = 0; x < files.Length; x++)
		{
			// Only names whose text after the last dot is exactly json get a button; JSON in
			// capitals is skipped.
			string[] splitName = files[x].Split(new string[] { "." }, System.StringSplitOptions.None);
			if (splitName[splitName.Length - 1].Equals("json"))
			{
				Debug.Log(files[x].Substring(files[x].LastIndexOf("/") + 1));
				GameObject newButton = Instantiate(fileButton, filesLayoutArea.transform);
				// The searched path ends in /, so the text after the last / is the bare file name
				// that loadSpeakeasyFile expects.
				newButton.name = files[x].Substring(files[x].LastIndexOf("/") + 1);
				newButton.GetComponentInChildren<Text>().text = files[x].Substring(files[x].LastIndexOf("/") + 1);
				newButton.GetComponent<Button>().onClick.AddListener(delegate
				{
					Debug.Log("loading " + newButton.name);
					// Replaces the whole node dictionary with the file's nodes; the editor view is
					// not reloaded here.
					speakeasyMain.loadSpeakeasyFile(newButton.name);
				});
				newButton.SetActive(true);
			}
		}
	}

	public void saveSpeakeasyFile()
	{
		string savePath = Application.streamingAssetsPath + "/speakeasy/" + saveAs.text + ".json";
		Debug.Log("AssetPath: " + savePath);
		// WriteAllText creates or overwrites the file named by saveAs, with .json appended.
		File.WriteAllText(savePath, speakeasyMain.saveSpeakeasyJSON());
	}
}
