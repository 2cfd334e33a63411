/*
 * While control is enabled, each tap kills every bug with a collider within TapRadius of the
 * tapped point on the ground and passes the cockroach and ladybug counts to GameManager.KillBugs.
 */
using UnityEngine;

public class TapController : MonoBehaviour
{
    public float TapRadius = 0.5f;
    public bool EnableControl;

    private static TapController mInstance = null;
    public static TapController Instance
    {
        get
        {
            if (mInstance)
            {
                return mInstance;
            }

            mInstance = FindObjectOfType<TapController>();
            return mInstance;
        }
    }

    public bool CheckTouch()
    {
        return Input.GetMouseButtonDown(0);
    }

    void Update()
    {
        if (!EnableControl || !CheckTouch())
        {
            return;
        }

        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Flattens the point onto the ground plane y = 0, where the overlap test is made.
        point.y = 0;
        int cockroachCount = 0;
        int ladybugCount = 0;
        foreach (Collider collider in Physics.OverlapSphere(point, TapRadius))
        {
            // A bug's collider may sit on a child, so the search goes up through the parents;
            // colliders with no bug above them are skipped.
            BugController bug = collider.GetComponentInParent<BugController>();
            if (bug == null)
            {
                continue;
            }

            if (bug.BugType == BugController.BugType_t.COCKROACH)
            {
                cockroachCount++;
            }
            else
            {
                ladybugCount++;
            }
            bug.Dead();
        }
        // Called on a miss too, with both counts zero.
        GameManager.Instance.KillBugs(cockroachCount, ladybugCount);
    }
}
