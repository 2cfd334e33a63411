/*
 * Drives one bug as a small state machine: Update chooses the state and target heading, and
 * FixedUpdate moves the rigidbody toward them. A cockroach in WALK switches to MOVE_TO_EAT when it
 * comes within 2 units of EatPosition while the food still exists. It enters EATING once contact
 * with an object tagged "Eat" sets Eating. Entering and leaving EATING report +1 and -1 to
 * GameManager.ChangeCockroachEatingCount, and that count drains power. A ladybug instead turns
 * away whenever a short linecast ahead of it hits the Eat layer.
 */
using System;
using UnityEngine;

public class BugController : MonoBehaviour
{
    public enum State_t
    {
        WALK,
        MOVE_TO_EAT,
        EATING
    }

    public enum BugType_t
    {
        COCKROACH,
        LADYBUG
    }

    public State_t State;
    public BugType_t BugType;
    public float MoveSpeed = 10f;
    public float RotateSpeed = 10f;
    public float RotatePeriodMin = 1f;
    public float RotatePeriodMax = 3f;
    public float RotateAngleMax = 45f;
    public float RotatePeriod;
    private float RotateTimer;
    public float AnimationSpeed = 1f;

    public GameObject[] BugDeadPrefabs;

    private Rigidbody m_Rigidbody;
    private Animation m_Animation;
    /// <summary>
    /// Never reassigned in this class, so every cockroach homes on the world origin.
    /// </summary>
    private Vector3 EatPosition = Vector3.zero;
    private Vector3 TargetPosition;
    private Quaternion TargetRotation;
    private bool Eating;
    private int EatMask;

    void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animation = GetComponentInChildren<Animation>();
        EatMask = LayerMask.GetMask("Eat");
    }

    void Start ()
    {
        TargetRotation = transform.rotation;
        RotatePeriod = UnityEngine.Random.Range(RotatePeriodMin, RotatePeriodMax);

        // Applies AnimationSpeed to every clip of the child Animation component.
        foreach (AnimationState animationState in m_Animation)
        {
            animationState.speed = AnimationSpeed;
        }
    }

    void Update ()
    {
        switch (State)
        {
            case State_t.WALK:
                if (BugType == BugType_t.COCKROACH && !EatController.Instance.IsEated())
                {
                    // A squared distance below 4 means closer than 2 units. For example, a bug at
                    // (1.5,0,1) gives 3.25 and heads for the food. The break skips the wandering
                    // code for this frame.
                    if ((EatPosition - m_Rigidbody.position).sqrMagnitude < 4f){
                        TargetPosition = EatPosition;
                        TargetRotation = Quaternion.LookRotation(EatPosition - m_Rigidbody.position);
                        State = State_t.MOVE_TO_EAT;
                        break;
                    }
                }

                // While the Eat layer lies within 1 unit ahead, the target is RotateAngleMax past
                // the current heading every frame, so the ladybug keeps veering until the line
                // clears; RotateTimer does not advance meanwhile.
                if (BugType == BugType_t.LADYBUG &&
                    Physics.Linecast(transform.position, transform.position + transform.forward, EatMask))
                {
                    TargetRotation = transform.rotation * Quaternion.Euler(0, RotateAngleMax, 0);
                }
                else if (RotateTimer >= RotatePeriod)
                {
                    // Every RotatePeriod seconds, picks a new heading up to RotateAngleMax either
                    // side of the current one and rolls a new random period between the min and
                    // max.
                    RotateTimer = 0;
                    TargetRotation = transform.rotation * Quaternion.Euler(0, UnityEngine.Random.Range(-RotateAngleMax, RotateAngleMax), 0);
                    RotatePeriod = UnityEngine.Random.Range(RotatePeriodMin, RotatePeriodMax);
                }
                else
                {
                    RotateTimer += Time.deltaTime;
                }

                break;

            case State_t.MOVE_TO_EAT:
                {
                    // Eating comes from the collision callbacks. Until contact, FixedUpdate keeps
                    // moving the bug toward TargetPosition, unless the food empties first.
                    if (Eating)
                    {
                        State = State_t.EATING;
                        m_Animation.Play("Eat");
                        GameManager.Instance.ChangeCockroachEatingCount(1);
                    } else if (EatController.Instance.IsEated())
                    {
                        State = State_t.WALK;
                        // Setting the timer to the period forces a fresh random heading on the
                        // next WALK frame.
                        RotateTimer = RotatePeriod;
                    }
                }
                break;

            case State_t.EATING:
                {
                    // Leaving EATING, either by losing contact or because the food emptied, undoes
                    // the +1 counted on entry, so GameManager's eating count stays balanced.
                    if (!Eating || EatController.Instance.IsEated())
                    {
                        State = State_t.WALK;
                        RotateTimer = RotatePeriod;
                        m_Animation.Play("Run");
                        GameManager.Instance.ChangeCockroachEatingCount(-1);
                    }
                }
                break;

        }
    }


    void FixedUpdate()
    {
        if (State == State_t.WALK)
        {
            // EATING has no translation branch, so an eating bug only turns in place. Inside
            // FixedUpdate, Time.deltaTime gives the fixed step.
            Vector3 nextPosition = m_Rigidbody.position + transform.forward * MoveSpeed * Time.deltaTime;
            m_Rigidbody.MovePosition(nextPosition);
        } else if (State == State_t.MOVE_TO_EAT)
        {
            Vector3 nextPosition = Vector3.MoveTowards(m_Rigidbody.position, TargetPosition, MoveSpeed * Time.deltaTime);
            m_Rigidbody.MovePosition(nextPosition);
        }

        // Runs in every state, turning at most RotateSpeed degrees per second toward
        // TargetRotation.
        Quaternion nextRotation = Quaternion.RotateTowards(m_Rigidbody.rotation, TargetRotation, RotateSpeed * Time.deltaTime);
        m_Rigidbody.MoveRotation(nextRotation);
    }

    public void Dead()
    {
        // BugDeadPrefabs needs at least one entry; Range(0, Length) picks an index from 0 to
        // Length-1.
        Instantiate(BugDeadPrefabs[UnityEngine.Random.Range(0, BugDeadPrefabs.Length)], transform.position, transform.rotation);
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so State can still be read. An eating bug
        // gives back its count here, otherwise power would keep draining.
        if (State == State_t.EATING)
        {
            GameManager.Instance.ChangeCockroachEatingCount(-1);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Eating follows contact with the food object by tag and is cleared again in
        // OnCollisionExit.
        if (collision.gameObject.tag == "Eat")
        {
            Eating = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Eat")
        {
            Eating = false;
        }
    }
}
