/*
 * When neither the console readout nor the dialog panel is showing, pressing Space casts a ray
 * from the main camera up to chatDistance and starts dialog at the hit NPC's insertionNode.
 */
using UnityEngine;

public class Speakeasy_FPS_Activation: MonoBehaviour
{
	public float chatDistance = 4;
    // Start is called before the first frame update
    void Start()
	{

	}

    // Update is called once per frame
    void Update()
	{
		if (BRINOLIA_Game_Console._instance.readout.activeSelf || Speakeasy_Main._instance.dialogPanel.activeSelf)
		{
			return;
		}
		Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * chatDistance, Color.red);

		if (Input.GetKeyDown(KeyCode.Space))
		{
			RaycastHit _hit;
			Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out _hit, chatDistance);
			// A miss leaves _hit's collider null, and this check relies on that instead of on
			// Raycast's return value.
			if (_hit.collider != null)
			{
				Debug.Log(_hit.collider.name);
				Debug.DrawLine(_hit.point, _hit.point + Vector3.up, Color.green);
				if (_hit.collider.gameObject.GetComponent<Speakeasy_NPC>())
				{
					Speakeasy_Main._instance.hello(_hit.collider.gameObject.GetComponent<Speakeasy_NPC>().insertionNode);
					print(_hit.collider.name);
				}
			}
		}
	}
}
