/*
 * Makes a UI text drift upward at speed units per second while it fades, and destroys it after
 * lifeTime seconds. Alpha drops by 1 per second, so with the default lifeTime of 2 the text is
 * fully transparent after one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FloatingMessages : MonoBehaviour {

	public float speed = 100f;
	public float lifeTime = 2f;

	private RectTransform myRectTransform;
	private Text myText;
	private Color myColor;
	private float alpha = 1f;

	// Use this for initialization
	IEnumerator Start () 
	{
		myRectTransform = GetComponent<RectTransform>();
		myRectTransform.localPosition = Vector3.zero;

		myText = GetComponent<Text>();
		myColor = myText.color;

		yield return new WaitForSeconds(lifeTime);

		Destroy (gameObject);
	}

	void Update()
	{
		Vector3 tmpPos = myRectTransform.localPosition;
		tmpPos.y+=Time.deltaTime*speed;
		myRectTransform.localPosition = tmpPos;

		alpha-=Time.deltaTime;

		myColor.a = alpha;
		myText.color = myColor;
	}
}
