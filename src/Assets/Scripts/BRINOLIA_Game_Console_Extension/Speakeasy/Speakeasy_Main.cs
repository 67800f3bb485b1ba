using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Speakeasy_Main : MonoBehaviour 
{
    /// <summary>
    /// Singleton that runs NPC dialog. Nodes are kept in a dictionary keyed by nodeName.
    /// </summary>
    public static Speakeasy_Main _instance;

    public List<Speakeasy_node> nodeInputs;
    Dictionary<string, Speakeasy_node> nodes;

    public float perCharacterTimeToDisplay = 0.1f;
    public float scrollSpeed = 0.1f;

    public Speakeasy_node currentNode;

    public GameObject dialogPanel;
    public Text npcSpeechArea;
    public Transform playerResponseLayoutObject;
    public GameObject playerResponseDefault;

    bool scrollingMessage;
    int characterOn; // which character in the NPC message got rendered.
    float displayTimer;

    AudioSource audioSrc;
    public AudioClip textScrollBoop;

    public bool writeOnce = false;
    // some bits for file saving:
    [System.Serializable]
    public struct nodeCollectionForSaving
	{
        public string name;
        public Speakeasy_node[] packageNodes;
    }

    public nodeCollectionForSaving nodesFromFile;

    void Awake()
    {
        // set singleton
        if (_instance != null)
            Debug.LogError("[Speakeasy Main] Creating multiple instances of a singleton instantiation.");

        _instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        audioSrc = GetComponent<AudioSource>();
        // Hides the template so that only instantiated copies appear as responses.
        playerResponseDefault.SetActive(false);
        nodes = new Dictionary<string, Speakeasy_node>();
        Debug.Log(nodes);
        // The inspector list is loaded first and then fully replaced by default.json, because
        // loadNodesFromArray clears the dictionary. File.ReadAllText throws if that file is
        // missing.
        loadNodesFromList();
        loadSpeakeasyFile("default.json");
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (scrollingMessage) 
        {
            scrollText();
        }
	}

    void scrollText()
    {
        displayTimer += Time.deltaTime;

        // Reveals one more character each time the timer passes scrollSpeed. For "Hi" the text
        // shows "", "H", "Hi" on successive ticks, then characterOn reaches 3 and scrolling stops.
        if (displayTimer > scrollSpeed && characterOn <= currentNode.nodeText.Length)
        {
            displayTimer = 0;
            npcSpeechArea.text = currentNode.nodeText.Substring(0, characterOn);
            characterOn++;
            audioSrc.PlayOneShot(textScrollBoop);
        }
        else if (characterOn > currentNode.nodeText.Length)
        {
            characterOn = 0;
            scrollingMessage = false;
        }
    }

    void loadNodesFromList()
	{
        nodes.Clear();
        for (int x = 0; x < nodeInputs.Count; x++)
		{
            // With duplicate names the first node is kept and later ones are logged and dropped.
            if (nodes.ContainsKey(nodeInputs[x].nodeName))
			{
                Debug.Log("Nodes already had a node with the name " + nodeInputs[x].nodeName);
            }
            else
			{
                nodes.Add(nodeInputs[x].nodeName, nodeInputs[x]);
            }
        }
    }

    void loadNodesFromArray(Speakeasy_node[] newNodes)
	{
        nodes.Clear();
        for (int x = 0; x < newNodes.Length; x++)
        {
            if (nodes.ContainsKey(newNodes[x].nodeName))
            {
                Debug.Log("Nodes already had a node with the name " + newNodes[x].nodeName);
            }
            else
            {
                nodes.Add(newNodes[x].nodeName, newNodes[x]);
            }
        }
    }

    public void LoadNode(string nodeKey)  
    {
		// "GOODBYE" is reserved. It closes the panel instead of looking up a node.
		if(nodeKey.Equals("GOODBYE"))
		{
			goodbye();
			return;
		}

        Debug.Log(nodeKey);
        Debug.Log(nodes);
        Speakeasy_node node;
        // TryGetValue leaves node null on a miss, so an unknown key keeps the current node and its
        // responses.
        nodes.TryGetValue(nodeKey, out node);
        if (node == null)
        {
            return;
        }
        currentNode = node;
        setNpcSpeech();
        setResponses();
    }

    public Speakeasy_node getNode(string nodeKey)
	{
		Debug.Log(nodeKey);
        Speakeasy_node node;
        nodes.TryGetValue(nodeKey, out node);
        return node;
	}

    public string[] allNodes()
	{
        string[] keys = new string[nodes.Count];
        nodes.Keys.CopyTo(keys, 0);
        return keys;
	}

    public void addNewNode(Speakeasy_node node)
	{
        // Throws if the name already exists. Use overideNode to replace a node.
        nodes.Add(node.nodeName, node);
	}

    public void overideNode(Speakeasy_node node)
	{
        if (nodes.ContainsKey(node.nodeName))
		{
            nodes[node.nodeName] = node;
		}
		else
		{
            nodes.Add(node.nodeName, node);
		}
	}

    void setNpcSpeech()
    {
        // populate with full speech.
        characterOn = 0;
        scrollingMessage = true;
    }

    void setResponses()  
    {
        clearResponses();
        for (int x = 0; x < currentNode.responses.Count; x++)
        {
            // Every pipe-separated part must return exactly "true". With "a|b", the response is
            // added only after "b" passes, and the first failure hides it. An empty requirement
            // always shows the response.
            if(currentNode.responses[x].requirement != string.Empty)
			{
                string[] splitCode = currentNode.responses[x].requirement.Split(new string[] { "|" }, System.StringSplitOptions.None);
                for (int y = 0; y < splitCode.Length; y++)
                {
                    // This goes through the console's lock, so while it is locked every gated
                    // response stays hidden.
                    string response = BRINOLIA_Game_Console._instance.ExecuteCommand(splitCode[y]);
                    Debug.Log("node load test: " + response);
                    if (response.Equals("true"))
                    {
                        if(y == splitCode.Length - 1)
						{
                            populateResponse(currentNode.responses[x], x);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
			{
                populateResponse(currentNode.responses[x], x);
            }
        }
    }

	public void ExecuteNodeCode(string code)
	{
        string[] splitCode = code.Split(new string[] { "|" }, System.StringSplitOptions.None);

        for (int x = 0; x < splitCode.Length; x++)
		{
            BRINOLIA_Game_Console._instance.ExecuteCommand(splitCode[x]);
		}
	}

	void populateResponse(Speakeasy_node.Response response, int index)
	{
		GameObject newResponse = Instantiate(playerResponseDefault, playerResponseLayoutObject);
		// The index name is what Speakeasy_Editor.PopulateResponsePanel parses back.
		newResponse.name = index.ToString();
		newResponse.GetComponentInChildren<Text>().text = response.responseSay;
		string leadingNode = response.leadingNode;
		// Execute code runs before the next node loads, so its effects are seen by that node's
		// requirement checks.
		newResponse.GetComponent<Button>().onClick.AddListener(delegate { ExecuteNodeCode(response.executeCode); LoadNode(leadingNode);});
		newResponse.SetActive(true);
	}

	void clearResponses()
	{
		for (int x = 0; x < playerResponseLayoutObject.childCount; x++)
		{
			// stupid if statement, think its cuz the y = 0 in the rect transform scaled at -1 - < screwin up the child count?
			if (x == 0)
			{
				continue;
			}
			Destroy(playerResponseLayoutObject.GetChild(x).gameObject);
		}
	}

	public void goodbye()
	{
		dialogPanel.SetActive(false);
	}

	public void hello(string node)
	{
		LoadNode(node);
		dialogPanel.SetActive(true);
	}

    public string saveSpeakeasyJSON()
	{
        string saveString = string.Empty;
        // collect the nodes.
        Speakeasy_node[] allNodes = new Speakeasy_node[nodes.Count];
        // JsonUtility cannot serialize a Dictionary, so the values are copied into an array inside
        // a serializable struct. The order follows the dictionary's enumeration.
        nodes.Values.CopyTo(allNodes, 0);
		nodeCollectionForSaving collection = new nodeCollectionForSaving();
		collection.name = "speakeasy";
		collection.packageNodes = allNodes;

		// i assume my list isn't serializable.
		saveString += JsonUtility.ToJson(collection, true);

        return saveString;
    }

    public void loadSpeakeasyFile(string filename)
	{
        string loadPath = Application.streamingAssetsPath + "/speakeasy/" + filename;
        string fileString = File.ReadAllText(loadPath);

        // Replaces every current node. currentNode keeps pointing at its old object until LoadNode
        // runs.
        loadNodesFromArray(JsonUtility.FromJson<nodeCollectionForSaving>(fileString).packageNodes);
    }
}
/*
 * Singleton Speakeasy Script to be added to a prefab in scene to trigger a dialog for a NPC. 
 * 
 * How to use?
 * to create dialog you first need to define nodes. To trigger anywhere there is dialog, there will need to be an "ENTRY NODE". 
 * Nodes should connect back to an ENTRY NODE, or point to another entry node.
 * 
 * anyways: 
 * define nodes in the list. 
 * Set a name for the node. When popping back to this node, need to know its name ie: POP(ENTRY LOOP A).
 * set the npc's speech. don't use questions. its got no canned response system. the player will have got here by a response from another node that was primed.
 * add a number of response packages that player can chose from to reach other nodes:
 * 
 * response packages:
 * player response: what the player says, choices of what the player can say.
 * next node: attached to response, when the player clicks their response, this node will be loaded.
 * Execute Code: post paired with next node load, this can be a game console call, and can be a string like so: "questToken one|questToken two".
 *		Execute code, a game console hook, can have parameters for functions and various verbs to modify game assets, generally the point is that it can do anything.
 * Requirement: only pops in the leading node if the requirement returns "true" from the game console. Execute code for requirements work the same as above.
 */

[System.Serializable]
public class Speakeasy_node 
{
    /// <summary>
    /// As a struct, Response is copied on every read from the list, so edits must be written back
    /// by index.
    /// </summary>
    [System.Serializable]
    public struct Response
    {
        public string responseSay; // what the player says about the dialog.
        public string leadingNode; // lead to the next Node!
        public string executeCode;
        public string requirement;
    }

    public string nodeName; // the key for the node.
    public string nodeText; // NPC Speech.
    public List<Response> responses;

    public Speakeasy_node()
	{
        responses = new List<Response>();
	}
}
