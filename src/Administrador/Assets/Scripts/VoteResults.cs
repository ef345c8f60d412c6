/*
 * Fetches the tally for one vote id from the server and logs each key and value. StopVote calls it
 * for each shown vote, and the keys k, l and ; fetch ids 0, 1 and 2 by hand. The retrieving flag
 * blocks only the key-triggered fetches while a fetch runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;

public class VoteResults : MonoBehaviour
{
    public static VoteResults instance;
    Dictionary<string, string> results = new Dictionary<string, string>();

    bool retrieving;
    private void Awake()
    {
        instance = this;
    }
    void Update()
    {
        if (Input.GetKeyDown("k") && !retrieving)
        {
            StartCoroutine(RetrieveResults(0));
        }

        if (Input.GetKeyDown("l") && !retrieving)
        {
            StartCoroutine(RetrieveResults(1));
        }

        if (Input.GetKeyDown(";") && !retrieving)
        {
            StartCoroutine(RetrieveResults(2));
        }
    }

    public IEnumerator RetrieveResults(int id)
    {
        retrieving = true;

        WWW www = new WWW(Globals.url + "votes/" + id);
        yield return www;

        // An empty reply leaves the previous results in place.
        if (www.text != string.Empty)
        {
            results = JsonConvert.DeserializeObject<Dictionary<string, string>>(www.text);
            foreach (KeyValuePair<string, string> entry in results)
            {
                Debug.Log(entry.Key + " " + entry.Value);
            }
        }

        retrieving = false;
    }
}
