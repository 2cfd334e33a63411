/*
 * Destroys the parent of any collider that leaves this trigger and lowers GameManager's live bug
 * count.
 */
using UnityEngine;

public class DestroyByBoundary : MonoBehaviour
{
	void OnTriggerExit (Collider other)
	{
		Destroy(other.transform.parent.gameObject);
		GameManager.Instance.BugCountCurrent--;
	}
}
