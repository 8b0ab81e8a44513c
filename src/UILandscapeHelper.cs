/*
 * Shrinks the listed UI transforms and shifts each by its matching offset on large screens,
 * calling resize from both OnEnable and Start.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILandscapeHelper : BaseController {

	public List<Transform> resizeWhat = new List<Transform>();
	public float decreaseSizeBy = 0.2f;
	public List<Vector2> xyOffset = new List<Vector2>();

	private float oldSize = 1.0f;
	private bool oldSizeSet = false;

	void Start () {
		this.resize();
	}

	void OnEnable()
	{
		// OnEnable runs before Start, so the original scale is recorded here, once.
		if(resizeWhat.Count > 1 && !this.oldSizeSet)
		{
			this.oldSize = resizeWhat[0].localScale.x;
			this.oldSizeSet = true;
		}
		this.resize();
	}

	void resize()
	{
		float width = Screen.width;
		float height = Screen.height;
		int counter = 0;

		// && binds before ||, so 2800x1400 or 2100x1600 qualifies but 1920x1080 does not.
		if((resizeWhat.Count > 1) && (height > 1300) && (width > 2700) || (resizeWhat.Count > 1) && (height > 1500) && (width > 2000))
		{
			foreach(Transform t in resizeWhat)
			{
				// With oldSize 1.0 and decreaseSizeBy 0.2, the first pass leaves 0.8, so later
				// passes stop here instead of shrinking again.
				if(t.localScale.x < this.oldSize)
				{
					break;
				}

				t.localScale = new Vector3(t.localScale.x - decreaseSizeBy, t.localScale.y - decreaseSizeBy, t.localScale.z - decreaseSizeBy);

				Vector3 objVector = t.GetComponent<RectTransform>().localPosition;
				// xyOffset is indexed in step with resizeWhat.
				t.GetComponent<RectTransform>().localPosition = new Vector3(objVector.x - xyOffset[counter].x, objVector.y - xyOffset[counter].y, objVector.z);
				counter++;
			}
		}

	}
}
