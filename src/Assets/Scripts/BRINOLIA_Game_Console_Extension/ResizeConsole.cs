/*
 * Lets the user drag to change the console's height: a pointer press on this object starts
 * tracking, and releasing the left mouse button stops it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// sets resize of the console.
public class ResizeConsole : MonoBehaviour,IPointerDownHandler //  Must have a void OnPointerDown( PointerEventData eventData ) 
{
	public RectTransform consoleRectTransform;
	private float lastMousePositionY;
	private bool doResize = false;
	private float minSize = 100;
	private float maxSize = 700;

	// Update is called once per frame
	void Update()
	{
		if(Input.GetMouseButtonUp(0))
		{
			doResize = false;
		}

		if(Input.GetMouseButton(0) && doResize)
		{
			// Moving the mouse down grows the console: if y goes from 500 to 480, diff is 20, so a
			// height of 300 becomes 320, kept within 100 to 700.
			float diff = lastMousePositionY - Input.mousePosition.y;
			lastMousePositionY = Input.mousePosition.y;
			consoleRectTransform.sizeDelta = new Vector2(consoleRectTransform.sizeDelta.x,
				Mathf.Clamp(consoleRectTransform.sizeDelta.y + diff, minSize, maxSize));
		}
	}

	public void Resize()
	{
		doResize = true;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		lastMousePositionY = Input.mousePosition.y;
		Resize();
	}
}
