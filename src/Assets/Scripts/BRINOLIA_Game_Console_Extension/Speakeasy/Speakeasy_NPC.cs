using UnityEngine;

public class Speakeasy_NPC : MonoBehaviour
{
	// the node the dialog starts at when talking to this NPC.
	public string insertionNode;

	void Start()
	{

	}

	void Update()
	{

	}
}
