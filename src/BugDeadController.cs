/*
 * Makes a dead-bug corpse sink at FallSpeed. Its child blot is detached at start, so the blot
 * survives when the corpse is destroyed at DestroyPosY, and it is then told to evaporate.
 */
using UnityEngine;

public class BugDeadController : MonoBehaviour {

	public float FallSpeed = 0.05f;
	public float DestroyPosY = -1;
	private BlotController blot;

	void Start ()
	{
		blot = GetComponentInChildren<BlotController>();
		blot.transform.parent = null;
	}

	void Update ()
	{
		Vector3 pos = transform.position;
		pos.y -= FallSpeed * Time.deltaTime;
		transform.position = pos;
		if (pos.y <= DestroyPosY)
		{
			blot.Evaporate();
			Destroy(gameObject);
		}
	}
}
