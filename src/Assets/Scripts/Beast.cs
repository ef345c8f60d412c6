/*
 * Runs the single beast, which charges a gladiator picked by GladiatorManager, knocks it back on
 * contact, and idles or wanders between charges. Update counts down chaseCooldown and then calls
 * whichever behaviour delegate is current; Start makes it BehavAngry, and ChangeBehaviour can swap
 * it later. The angry and rampage behaviours act only while state is idle. Walk and Chase set
 * another state and start coroutines that call Idle when they finish, which hands control back to
 * the behaviour. Rampage differs from angry only by a shorter cooldown after a hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum BeastAnger
{
    sleepy,
    angry,
    rampage
}

public class Beast : MonoBehaviour
{
    public static Beast instance;
    /// <summary>
    /// Distance at which a chase ends in an attack.
    /// </summary>
    const float MIN_FIGHT_DIST = 0.3f;
    const float MVMNT_SPEED = 0.7f;
    delegate void BeastBehaviour();

    /// <summary>
    /// Seconds until the next chase may start; zero means ready.
    /// </summary>
    private float chaseCooldown;
    private float idleTime;

    private BeastState state = BeastState.idle;
    private BeastBehaviour currentBehaviour;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Same fixed tilt that Gladiator.Start applies to gladiators.
        transform.localRotation = Quaternion.Euler(302, 0, 0);
        currentBehaviour = BehavAngry;
    }

    void Update()
    {
        // Clamped at zero so the readiness test below is reached.
        chaseCooldown = Mathf.Max(0, chaseCooldown - Time.deltaTime);
        currentBehaviour();
    }

    public void ChangeBehaviour(BeastAnger b)
    {
        switch (b)
        {
            case BeastAnger.sleepy: currentBehaviour = BehavSleep; break;
            case BeastAnger.angry: currentBehaviour = BehavAngry; break;
            case BeastAnger.rampage: currentBehaviour = BehavRampage; break;
        }
    }

    private void BehavSleep()
    {
        Idle();
    }

    private void BehavAngry()
    {
        // A running walk or chase coroutine keeps state non-idle, so no second coroutine is
        // started on top of it.
        if (state == BeastState.idle)
        {
            idleTime += Time.deltaTime;
            // Small tolerance on the clamped float.
            if (chaseCooldown <= 0.001f)
            {
                Chase(GladiatorManager.GetBeastTarget());
            }
            else if (idleTime > 3f)
            {
                // MoveTowards with a limit of 2 picks a point at most 2 units from the beast on
                // the way to a random spot in the ±3 square. For example, from (0,0) toward (3,0)
                // it walks to (2,0).
                Walk(Vector2.MoveTowards(transform.position, new Vector2(Random.Range(-3f, 3f), Random.Range(-3f, 3f)), 2f));
            }
        }
    }

    private void BehavRampage()
    {
        if (state == BeastState.idle)
        {
            idleTime += Time.deltaTime;
            if (chaseCooldown <= 0.001f)
            {
                // Same as angry, but a successful hit only blocks the next chase for 3.3 s instead
                // of the default 10 s.
                Chase(GladiatorManager.GetBeastTarget(), 3.3f);
            }
            else if (idleTime > 3f)
            {
                Walk(Vector2.MoveTowards(transform.position, new Vector2(Random.Range(-3f, 3f), Random.Range(-3f, 3f)), 2f));
            }
        }
    }

    private void Idle()
    {
        GetComponent<Animator>().SetBool("walking", false);

        // Resetting idleTime makes the beast wait another 3 s before it wanders.
        state = BeastState.idle;
        idleTime = 0f;
    }

    private void Walk(Vector2 target)
    {
        state = BeastState.walk;
        StartCoroutine(WalkCorout(target));
    }

    IEnumerator WalkCorout(Vector2 target)
    {
        GetComponent<Animator>().SetBool("walking", true);
        if (target.x > transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }

        // Moves MVMNT_SPEED units per second until it is within 0.0001 of the target, then hands
        // back to the behaviour through Idle.
        while (Vector2.Distance(target, transform.position) > 0.0001f)
        {
            transform.position = Vector2.MoveTowards(transform.position, target, MVMNT_SPEED * Time.deltaTime);
            yield return 0;
        }
        Idle();
        yield return 0;
    }

    void Chase(Gladiator target, float cooldownIfSuccess = 10f)
    {
        GetComponent<SpriteRenderer>().color = new Color(1, 0f, 0f);
        state = BeastState.chase;
        StartCoroutine(ChaseCorout(target, cooldownIfSuccess));
    }

    IEnumerator ChaseCorout(Gladiator target, float cooldownIfSuccess = 10f)
    {
        bool isFinishChase = false;

        GetComponent<Animator>().SetBool("walking", true);

        while (!isFinishChase)
        {
            if (target.transform.position.x > transform.position.x)
            {
                transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }

            // A target that is already falling is dropped, with a 2 s wait before the next chase.
            if (!target.isTargetable())
            {
                Debug.Log("Retarged");
                isFinishChase = true;
                chaseCooldown = 2f;
                Idle();
            }

            float distance = Vector3.Distance(target.transform.position, transform.position);
            if (distance > MIN_FIGHT_DIST)
            {
                //Chasing...
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position, Mathf.Min(MVMNT_SPEED * Time.deltaTime, distance - MIN_FIGHT_DIST + 0.001f));
            }
            else
            {
                GetComponent<Animator>().SetTrigger("attack");
                isFinishChase = true;
                chaseCooldown = cooldownIfSuccess;
                // Passing the beast as actor makes it the gladiator's lastAttacker. Because the
                // beast has no Gladiator component, Fall credits no one for this kill.
                target.DKnockback(5.7f, this.gameObject);
                Idle();
            }
            yield return 0;
        }
        yield return 0;
    }
}
