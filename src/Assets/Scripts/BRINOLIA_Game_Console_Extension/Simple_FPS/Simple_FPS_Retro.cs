/*
 * Moves and turns a CharacterController from the vertical and horizontal input axes, tank style,
 * and freezes while the console readout or dialog panel is open.
 */
using UnityEngine;

public class Simple_FPS_Retro : MonoBehaviour
{
	CharacterController characterController;

	public float speed = 1f;
	public float turnSpeed = 1f;

    void Start()
	{
		characterController = GetComponent<CharacterController>();
	}

	// Update is called once per frame
	void Update()
	{
		if (BRINOLIA_Game_Console._instance.readout.activeSelf || Speakeasy_Main._instance.dialogPanel.activeSelf)
		{
			return;
		}
		characterController.SimpleMove(transform.forward * Input.GetAxis("Vertical") * speed);
		transform.Rotate(0, Input.GetAxis("Horizontal") * turnSpeed, 0);
	}
}
