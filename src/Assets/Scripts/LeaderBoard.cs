/*
 * Each frame rebuilds a ranking of up to seven gladiators ordered by killCount, highest first. It
 * then writes their names and counts into seven label pairs and blanks unused rows. NickViewer
 * reads ranking[0] to place the leader marker, so this list must exist before other scripts read
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoard : MonoBehaviour
{
    public static LeaderBoard instance;
    public Text[] textNames;
    public Text[] textKill;
    public List<Gladiator> ranking;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        ranking = new List<Gladiator>();
    }

    // Update is called once per frame
    void Update()
    {
        ranking.Clear();
        foreach (Gladiator g in GladiatorManager.instance.gladiators)
        {
            int i = 0;
            // Inserts before the first entry with fewer kills, so on a tie the gladiator listed
            // earlier stays ahead.
            for (; i < ranking.Count; i++)
            {
                if (ranking[i].killCount < g.killCount)
                {
                    break;
                }
            }

            if (i <= ranking.Count)
            {
                ranking.Insert(i, g);
            }
            else
            {
                ranking.Add(g);
            }

            // Dropping the last entry after each insert keeps the list at no more than seven.
            if (ranking.Count > 7)
            {
                ranking.RemoveAt(ranking.Count - 1);
            }
        }


        for (int i = 0; i < 7; i++)
        {
            if (ranking.Count > i)
            {
                textNames[i].text = ranking[i].name;
                textKill[i].text = "" + ranking[i].killCount;
            }
            else
            {
                textNames[i].text = string.Empty;
                textKill[i].text = string.Empty;
            }
        }
    }
}
