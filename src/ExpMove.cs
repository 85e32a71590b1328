/*
 * A floating "+text" label: Init places it and restarts its timer, and Update lifts it each frame
 * until showTime runs out, then deactivates it.
 */
using UnityEngine;

public class ExpMove : MonoBehaviour {

	public float showTime = 1f;
	public float riseSpeed = 1f;
	float timer;

	public void Init(string text, Vector3 position)
	{
		GetComponent<UILabel>().text = "+" + text;
		transform.position = position;
		timer = showTime;
	}

	void Update()
	{
		transform.position += Vector3.up * riseSpeed * Time.deltaTime;
		timer -= Time.deltaTime;
		if (timer <= 0)
			gameObject.SetActive(false);
	}
}
