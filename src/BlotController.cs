/*
 * Once Evaporate is called, shrinks the blot's local X and Y scale by EvaporateSpeed per second,
 * and destroys it when X reaches zero.
 */
using UnityEngine;

public class BlotController : MonoBehaviour {

	public float EvaporateSpeed = 0.1f;
	private bool EvaporateFlag;

	void Start ()
	{
		
	}

	public void Evaporate()
	{
		EvaporateFlag = true;
	}

	void Update ()
	{
		if (!EvaporateFlag)
		{
			return;
		}

		Vector3 ls = transform.localScale;
		ls.x -= EvaporateSpeed * Time.deltaTime;
		ls.y -= EvaporateSpeed * Time.deltaTime;
		transform.localScale = ls;
		if (ls.x <= 0)
		{
			Destroy(gameObject);
		}
	}
}
