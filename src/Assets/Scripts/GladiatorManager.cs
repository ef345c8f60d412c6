/*
 * A singleton that owns the live gladiator list and the pairing queue, plus static lookup by user
 * name and counts per type. Each frame Update sorts gladiators into quadrants, pairs queued
 * gladiators, tops the roster up to three random AI gladiators, and calls Fall on any gladiator
 * outside the arena border. Gladiators enter the queue through RequestPair and leave the lists
 * through NotifDead; chat users arrive through NewJoin.
 */
using System.Collections.Generic;
using UnityEngine;

public class GladiatorManager : MonoBehaviour
{
    public static GladiatorManager instance = null;
    private const float MAX_PAIR_DIST = 2.5f;
    private const float MAX_BEAST_AVOID = 10f;
    public Gladiator template;
    public List<Gladiator> gladiators;
    public List<Gladiator> pairQueue;
    /// <summary>
    /// Indices: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right.
    /// </summary>
    int[] segmentCount;
    /// <summary>
    /// Indexed by the int value of Gladiator.type; recounted only on a join or a death.
    /// </summary>
    public static int[] typeComposition = new int[3];
    public static Dictionary<string, Gladiator> gladiatorsDict = new Dictionary<string, Gladiator>();
    // Use this for initialization

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        segmentCount = new int[4];
        gladiators = new List<Gladiator>();
        pairQueue = new List<Gladiator>();

        for (int i = 0; i < 3; i++)
        {
            gladiators.Add(GenerateRandomGladiator());
            gladiators[gladiators.Count - 1].transform.position = new Vector3(Random.Range(-3f, 3f), Random.Range(-3f, 3f), 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSegmentCount();

        // The head is paired with a random entry from index 2 onward; index 1 is never picked, so
        // at least one gladiator is left waiting. For example, a queue of 4 pairs index 0 with 2
        // or 3 and leaves two. The higher index is removed first so that index 0 still points to
        // the head.
        while (pairQueue.Count >= 3)
        {
            int ind = Random.Range(2, pairQueue.Count);
            pairQueue[0].Pair(pairQueue[ind]);
            pairQueue[ind].Pair(pairQueue[0]);
            pairQueue.RemoveAt(ind);
            pairQueue.RemoveAt(0);
        }
        // Keeps at least three gladiators in the arena by spawning random AI ones at random spots
        // in the ±3 square.
        while (gladiators.Count < 3)
        {
            gladiators.Add(GenerateRandomGladiator());
            gladiators[gladiators.Count - 1].transform.position = new Vector3(Random.Range(-3f, 3f), Random.Range(-3f, 3f), 0);
        }

        CheckFallAndKill();
    }

    public static void RefreshGladiatorComposition()
    {
        if (instance != null)
        {
            typeComposition = new int[3];
            foreach (Gladiator g in instance.gladiators)
            {
                typeComposition[(int)g.type]++;
            }
        }
    }

    void UpdateSegmentCount()
    {
        segmentCount = new int[4];
        foreach (Gladiator g in gladiators)
        {
            // Falling gladiators are left out. Points on x = 0 count as left and points on y = 0
            // count as bottom.
            if (g.isTargetable())
            {
                if (g.transform.position.x > 0)
                {
                    if (g.transform.position.y > 0)
                    {
                        segmentCount[1]++;
                        g.currentSegment = Segment.topRight;
                    }
                    else
                    {
                        g.currentSegment = Segment.botRight;
                        segmentCount[3]++;
                    }
                }
                else
                {
                    if (g.transform.position.y > 0)
                    {
                        g.currentSegment = Segment.topLeft;
                        segmentCount[0]++;
                    }
                    else
                    {
                        g.currentSegment = Segment.botLeft;
                        segmentCount[2]++;
                    }
                }
            }
        }
    }

    public Segment GetMinSegment()
    {
        // Ties go to the lowest index.
        int min = 0;
        for (int i = 1; i < 4; i++)
        {
            if (segmentCount[min] > segmentCount[i])
            {
                min = i;
            }
        }

        return (Segment)min;
    }

    public Vector3 GetAvoidanceVector(Gladiator actor)
    {
        Vector3 result = Vector3.zero;
        float range = 4f;
        foreach (Gladiator g in gladiators)
        {
            // Every gladiator within 4 units, other than the actor itself and its target, pushes
            // the actor away. The push is the offset scaled by dist/4·2, so its size is dist²/2: 2
            // at distance 2 and 8 at distance 4.
            if (g != actor && g != actor.target)
            {
                float dist = Vector3.Distance(g.transform.position, actor.transform.position);
                if (dist <= range)
                {
                    Vector3 ans = actor.transform.position - g.transform.position;
                    result += ans * dist / range * 2f;
                }
            }
        }

        Vector3 beastAvoid = actor.transform.position - Beast.instance.transform.position;
        float beastDist = Vector3.Distance(actor.transform.position, Beast.instance.transform.position);
        beastDist = Mathf.Max(MAX_BEAST_AVOID, beastDist);
        result += (beastAvoid) * (MAX_BEAST_AVOID - beastDist) * MAX_BEAST_AVOID;

        return result;
    }

    public static Gladiator GetBeastTarget()
    {
        if (instance != null)
        {
            // The beast always chases whichever gladiator is first in the list.
            return instance.gladiators[0];
        }
        return null;
    }

    private void CheckFallAndKill()
    {
        int i = 0;
        Vector2 cut = Arena.instance.arenaBorder;
        while (i < gladiators.Count)
        {
            Vector3 pos = gladiators[i].transform.position;
            // The negated comparisons also treat NaN coordinates as outside the border.
            if (!(pos.x > -cut.x) || !(pos.x < cut.x) || !(pos.y > -cut.y) || !(pos.y < cut.y))
            {
                // i is not advanced here because Fall calls NotifDead, which removes this entry
                // and moves the next gladiator into index i.
                gladiators[i].Fall();
            }
            else
            {
                i += 1;
            }
        }
    }

    public static void NotifDead(Gladiator g)
    {
        if (instance != null)
        {
            instance.gladiators.Remove(g);
            // The dictionary is keyed by object name, which is the user name for chat joins.
            gladiatorsDict.Remove(g.name);
            RefreshGladiatorComposition();
        }
    }

    public static void RequestPair(Gladiator g)
    {
        if (instance != null)
        {
            instance.pairQueue.Add(g);
        }
    }

    public static void NewJoin(string s, string name)
    {
        Debug.Log(gladiatorsDict.ContainsKey(name));
        // A user who already has a living gladiator is ignored.
        if (instance != null && gladiatorsDict.ContainsKey(name) == false)
        {
            Gladiator g = instance.GenerateGladiator(s, name);
            gladiatorsDict[name] = g;
            instance.gladiators.Add(g);
            instance.gladiators[instance.gladiators.Count - 1].transform.position = new Vector3(Random.Range(-3f, 3f), Random.Range(-3f, 3f), 0);
            RefreshGladiatorComposition();
        }
    }

    private Gladiator GenerateGladiator(string s, string name)
    {
        Gladiator result = Instantiate(template);
        result.gameObject.name = name;
        result.SetAttackList(s);

        return result;
    }

    Gladiator GenerateRandomGladiator()
    {

        Gladiator result = Instantiate(template);
        // Integer Random.Range excludes its upper bound, so the list has 1 to 7 attacks.
        int count = Random.Range(1, 8);
        int chosen = 0;

        string generatedString = string.Empty;
        for (int i = 0; i < count; i++)
        {
            chosen = Random.Range(0, 3);
            if (chosen == 0)
            {
                generatedString += 'r';
            }
            else if (chosen == 1)
            {
                generatedString += 'p';
            }
            else
            {
                generatedString += 's';
            }
        }

        // AI gladiators are not added to gladiatorsDict, so chat commands cannot reach them.
        result.gameObject.name = ((AIName)Random.Range(0, 10)).ToString();
        result.SetAttackList(generatedString);
        return result;
    }
}
