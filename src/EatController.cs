/*
 * Keeps the food's size as a scene singleton and shows the matching bread model. SetState hides
 * the whole object for EMPTY; otherwise it disables all three bread children and enables the one
 * that matches. IsEated reports EMPTY, which bugs check to stop heading for or eating the food.
 */
using UnityEngine;

public class EatController : MonoBehaviour
{
    public enum State_t
    {
        LARGE,
        MEDIUM,
        SMALL,
        EMPTY
    };

    public State_t State;

    private static EatController mInstance = null;
    public static EatController Instance
    {
        get
        {
            if (mInstance)
            {
                return mInstance;
            }

            mInstance = FindObjectOfType<EatController>();
            // Caches the child transforms that SetState toggles, so SetState works only after
            // Instance has been read once.
            mInstance.Initialize();
            return mInstance;
        }
    }

    private Transform BreadLarge;
    private Transform BreadMedium;
    private Transform BreadSmall;

    private void Initialize()
    {
        BreadLarge = transform.Find("BreadLarge");
        BreadMedium = transform.Find("BreadMedium");
        BreadSmall = transform.Find("BreadSmall");
    }

    public bool IsEated()
    {
        return State == State_t.EMPTY;
    }

    public void SetState(State_t state)
    {
        State = state;

        if (state == State_t.EMPTY)
        {
            // Returns before touching the children, so the previously enabled bread stays on under
            // the inactive parent.
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        BreadLarge.gameObject.SetActive(false);
        BreadMedium.gameObject.SetActive(false);
        BreadSmall.gameObject.SetActive(false);

        if (state == State_t.LARGE)
        {
            BreadLarge.gameObject.SetActive(true);
        }
        else if (state == State_t.MEDIUM)
        {
            BreadMedium.gameObject.SetActive(true);
        }
        else if (state == State_t.SMALL)
        {
            BreadSmall.gameObject.SetActive(true);
        }
    }
}
