/*
 * Controls one gladiator in rock-paper-scissors duels. Each frame fatigue fades; if the gladiator
 * has a target, no action cooldown and no physics velocity, it steers toward that target, bending
 * its path by crowd avoidance and by the room left to the border. Within MIN_FIGHT_DIST, Duel
 * settles the exchange for both fighters at once. Each side's ConsumeCommand then moves to the
 * next attack in its list, drops its target and joins GladiatorManager's pair queue again.
 * Knockback arrives after a delay as a Rigidbody2D velocity that can push the gladiator past the
 * border, where the manager calls Fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gladiator : MonoBehaviour
{
    public const float MIN_FIGHT_DIST = 0.5f;
    const float MVMNT_SPEED = 2f;
    const float KNOCKBACK_SPEED = 6.5f;
    const float MIN_RUN = 1.5f;
    const float MAX_RUN = 3f;
    const float EDGE_AVOID = 1f;

    /// <summary>
    /// Played in order and cyclically, one entry per duel.
    /// </summary>
    public AttackType[] attackList;
    public Gladiator target;
    public Gladiator prevTarget;
    public AttackType currentAttack;
    public Segment currentSegment;
    /// <summary>
    /// Most common attack in attackList, used for the manager's type counts.
    /// </summary>
    public AttackType type;

    private Color typeColor = new Color(1f, 1f, 1f);
    private Animator animator;
    private SpriteRenderer sprite;
    private Vector3 prevResultant = Vector3.zero;
    private int currentAttackIdx = 0;
    private float actionCooldown = 0f;
    private float runAwayCounter = 0f;
    private float fatigue = 0f;
    private bool isWaitPairing = false;
    private bool isOnDeadAnimation = false;
    public int killCount = 0;
    /// <summary>
    /// Set on each knockback; Fall credits this object with a kill if it carries a Gladiator.
    /// </summary>
    private GameObject lastAttacker = null;
    // Use this for initialization
    void Start()
    {
        transform.localRotation = Quaternion.Euler(302, 0, 0);
        animator = GetComponent<Animator>();
        sprite = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Fatigue drains at 0.1 per second, so a full 1.0 clears in 10 s.
        fatigue = Mathf.Max(fatigue - Time.deltaTime * 0.1f, 0f);
        // At fatigue 1 the green and blue channels drop to 0.5, tinting the sprite red.
        GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f - fatigue * 0.5f, 1f - fatigue * 0.5f, 1f);


        // Requiring near-zero velocity lets a knockback or recoil play out before steering takes
        // over again.
        if (target != null && actionCooldown <= 0f && GetComponent<Rigidbody2D>().velocity.magnitude <= 0.0001f)
        {
            animator.SetBool("walking", true);
            float distance = Vector3.Distance(target.transform.position, transform.position);
            if (distance > MIN_FIGHT_DIST)
            {
                //Chasing...
                Vector3 resultant = target.transform.position - transform.position;
                // Normalises the target direction, then scales it to max(1, 10·distance): length
                // 20 at distance 2, length 1 at distance 0.05. This sets how strongly the target
                // pull weighs against the avoidance vector.
                resultant = resultant / resultant.magnitude * Mathf.Max(1f, resultant.magnitude * 10f);
                resultant += GladiatorManager.instance.GetAvoidanceVector(this);

                float avoidDurationY = 1f;
                float avoidDurationX = 1f;

                // Each axis is weighted by the distance to the border edge it is heading toward,
                // at least 1. With border y = 4 and the gladiator at y = 1 moving up, the weight
                // is 3, so a component pointing at a near edge shrinks relative to the other one.
                if (resultant.y > 0)
                {
                    avoidDurationY = Mathf.Max(1f, Mathf.Abs(transform.position.y - Arena.instance.arenaBorder.y));
                }
                else
                {
                    avoidDurationY = Mathf.Max(1f, Mathf.Abs(transform.position.y + Arena.instance.arenaBorder.y));
                }

                if (resultant.x > 0)
                {
                    avoidDurationX = Mathf.Max(1f, Mathf.Abs(transform.position.x - Arena.instance.arenaBorder.x));
                }
                else
                {
                    avoidDurationX = Mathf.Max(1f, Mathf.Abs(transform.position.x + Arena.instance.arenaBorder.x));
                }

                resultant = new Vector3(resultant.x * avoidDurationX, resultant.y * avoidDurationY, 0);
                resultant = resultant / resultant.magnitude;
                // The step is capped by speed and by the gap left to MIN_FIGHT_DIST, so the
                // gladiator halts just inside duel range.
                transform.position = Vector3.MoveTowards(transform.position, transform.position + (resultant) * MVMNT_SPEED, Mathf.Min(MVMNT_SPEED * Time.deltaTime, distance - MIN_FIGHT_DIST + 0.001f));
                prevResultant = resultant;

                if (resultant.x > 0)
                {
                    sprite.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    sprite.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
            else
            {
                Duel();
            }
        }
        else
        {
            animator.SetBool("walking", false);
        }

        // isWaitPairing keeps the gladiator to one queue entry until Pair clears it.
        if (target == null && isWaitPairing == false)
        {
            isWaitPairing = true;
            GladiatorManager.RequestPair(this);
        }

        // Plays the hit animation while knockback speed is above 0.5.
        animator.SetBool("hit", GetComponent<Rigidbody2D>().velocity.magnitude > 0.5f);

        actionCooldown = Mathf.Max(0, actionCooldown - Time.deltaTime);
    }

    public bool isTargetable()
    {
        return !isOnDeadAnimation;
    }

    public void ChangeAttacks(string att)
    {
        SetAttackList(att);
    }

    public void Fall()
    {
        // Setting this first makes the gladiator untargetable, and NotifDead removes it from the
        // manager's lists before the fade-out starts.
        isOnDeadAnimation = true;
        GladiatorManager.NotifDead(this);
        StartCoroutine(FallCorout());

        if (lastAttacker != null)
        {
            Gladiator lastAttackScript = lastAttacker.GetComponent<Gladiator>();
            if(lastAttackScript != null)
            {
                lastAttackScript.killCount += 1;
            }
        }
    }

    IEnumerator FallCorout()
    {
        actionCooldown = 3f;
        float t = 0f;
        // Fades alpha and lifts z along a quarter sine over about 1/0.6 ≈ 1.67 s, then destroys
        // the object.
        while (t < 1f)
        {
            GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f - t);
            transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Sin(Mathf.Deg2Rad * t * 90f) * 1f);
            yield return 0;

            t += Time.deltaTime * 0.6f;
        }
        Destroy(this.gameObject);
        yield return 0;
    }

    public void Pair(Gladiator g)
    {
        isWaitPairing = false;
        target = g;
    }

    public void Duel()
    {
        if (target != null)
        {
            // Compares the cast enum ints: an attack value of 0 with weather value 2 matches,
            // which raises the modifier to 2.8. The modifier comes from this gladiator's attack
            // even when it loses the exchange.
            bool isSuperEffective = (((int)currentAttack + 1) % 3) == ((int)VoteEffectManager.GetWeather() - 1);
            float modifier = 1f;
            if (isSuperEffective)
            {
                modifier += 1.8f;
            }


            // Equal attacks are a double parry. Otherwise this side wins when its value is one
            // above the target's modulo 3, and the loser is knocked back.
            if (currentAttack == target.currentAttack)
            {
                DParry();
                target.DParry();
            }
            else if ((int)currentAttack == (((int)target.currentAttack + 1) % 3))
            {
                DAttack();
                target.DKnockback(modifier + 0.5f);
            }
            else
            {
                DKnockback(modifier);
                target.DAttack();
            }

            // Turns both sprites to face each other.
            if (this.transform.position.x > target.transform.position.x)
            {
                sprite.transform.localScale = new Vector3(-1, 1, 1);
                target.sprite.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                sprite.transform.localScale = new Vector3(1, 1, 1);
                target.sprite.transform.localScale = new Vector3(-1, 1, 1);
            }

            // Both sides advance their attack lists and rejoin the pair queue, so every duel ends
            // the pairing.
            target.ConsumeCommand();
            this.ConsumeCommand();
        }
    }

    public void DAttack()
    {
        animator.SetTrigger("attack");
        Vector3 trajectory = this.transform.position - target.transform.position;
        // A short 0.4 recoil away from the target.
        trajectory = (trajectory / Vector3.Magnitude(trajectory)) * (0.4f);
        GetComponent<Rigidbody2D>().velocity = trajectory;
        runAwayCounter = Random.Range(MIN_RUN, MAX_RUN);
    }

    public void DParry()
    {
        animator.SetTrigger("parry");
        // A parried gladiator waits 1 s before moving again.
        actionCooldown = 1f;
        runAwayCounter = Random.Range(MIN_RUN, MAX_RUN);
    }

    public void DKnockback(float modifier = 1f, GameObject actor = null)
    {
        // Without an explicit actor the current target is taken as the attacker, so target must be
        // set in that case.
        if (actor == null)
        {
            actor = target.gameObject;
        }
        lastAttacker = actor;

        runAwayCounter = Random.Range(MIN_RUN, MAX_RUN);
        // Each hit adds 0.3·modifier fatigue, capped at 1.
        fatigue = Mathf.Min(1f, fatigue + 0.3f * modifier);

        StartCoroutine(KnockbackCorout(modifier, actor));
    }

    IEnumerator KnockbackCorout(float modifier, GameObject actor)
    {
        yield return new WaitForSeconds(0.35f);
        // The hit lands after 0.35 s only if the attacker is still within EDGE_AVOID of this
        // gladiator.
        if (Vector3.Distance(this.transform.position, lastAttacker.transform.position) <= EDGE_AVOID)
        {
            SlashEffect.SpawnSlash(this.transform.position + new Vector3(0, 0, -.5f));
            Vector3 trajectory = this.transform.position - actor.transform.position;
            // Speed is 6.5·(modifier + 1.5·fatigue). For example, modifier 1 and fatigue 0.3 give
            // 6.5·1.45 ≈ 9.4.
            trajectory = (trajectory / Vector3.Magnitude(trajectory)) * KNOCKBACK_SPEED * (modifier + fatigue * MIN_RUN);
            GetComponent<Rigidbody2D>().velocity = trajectory;
            if (trajectory.x > 0)
            {
                sprite.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                sprite.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        yield return 0;
    }

    public void ConsumeCommand()
    {
        // Wraps around, so a list of length 3 plays indices 1, 2, 0, 1, and so on.
        currentAttackIdx = (currentAttackIdx + 1) % attackList.Length;
        currentAttack = attackList[currentAttackIdx];
        prevTarget = target;
        target = null;
        isWaitPairing = true;
        GladiatorManager.RequestPair(this);
    }

    public bool SetAttackList(string command)
    {
        // An invalid string leaves the old list and type unchanged and returns false.
        if (isInputValid(command))
        {
            attackList = new AttackType[command.Length];
            int rocks = 0, papers = 0, scissors = 0;
            for (int i = 0; i < attackList.Length; i++)
            {
                switch (command[i])
                {
                    case 'r': attackList[i] = AttackType.rock; rocks++; break;
                    case 'p': attackList[i] = AttackType.paper; papers++; break;
                    // Validation has already passed, so only 's' reaches this branch.
                    default: attackList[i] = AttackType.scissor; scissors++; break;
                }
            }


            // Rock needs a strict majority over both other counts, and paper needs to beat rock or
            // tie it while beating scissors; every other case falls to scissor. For example "rrps"
            // gives rock, "rp" gives paper and "rs" gives scissor.
            type = AttackType.scissor;
            if (rocks > papers)
            {
                if (rocks > scissors)
                {
                    type = AttackType.rock;
                }
            }
            else if (papers > scissors)
            {
                type = AttackType.paper;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    bool isInputValid(string command)
    {
        // Rejects an empty string and any character other than lowercase r, p or s.
        if (command.Length < 1)
        {
            return false;
        }

        for (int i = 0; i < command.Length; i++)
        {
            if (command[i] != 'r' && command[i] != 'p' && command[i] != 's')
            {
                return false;
            }
        }
        return true;
    }
}
