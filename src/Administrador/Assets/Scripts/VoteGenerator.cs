/*
 * Runs repeating vote rounds. Each round picks a vote from the votes list, shows it in a copy of
 * the UI template, and asks the server to start it. A 20-second countdown is written to the time
 * text of every shown vote. When it ends, results are fetched through VoteResults, the copies are
 * destroyed, and the server is told to stop. After 5 more seconds the round restarts. The voteUIs
 * list holds the votes on screen, and their ids keep one vote from being picked twice in a round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class VoteGenerator : MonoBehaviour
{
    public Votes votes;
    public Votes generatedVotes;

    public VoteUIElem template;

    List<VoteUIElem> voteUIs;
    void Start()
    {
        voteUIs = new List<VoteUIElem>();
        StartCoroutine(StartLifecycle());
    }

    void Update()
    {

    }

    void Generate()
    {
        // One vote per round; the loop index becomes the id sent to the server and later used to
        // fetch results.
        int size = 1;
        for (int i = 0; i < size; i++)
        {
            GenerateRandomVote(i);
        }
    }

    bool isVoteIdUsed(int i)
    {
        bool b = false;

        foreach (VoteUIElem vote in voteUIs)
        {
            if (vote.id == i)
            {
                b = true;
            }
        }

        return b;
    }
    void GenerateRandomVote(int i)
    {
        VoteUIElem voteUI = Instantiate(template);
        voteUI.transform.parent = template.transform.parent;
        voteUI.gameObject.SetActive(true);
        voteUI.transform.localScale = Vector3.one;
        // Stacks each new copy 235 units below the last: with two already shown (Count 2), the
        // third sits at y = -470.
        voteUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235 * voteUIs.Count);

        // Starts at a random index and steps forward with wrap-around past taken ids; for example,
        // with 5 votes and index 4 taken, it moves to 0.
        int id = Random.Range(0, votes.list.Count);

        while (isVoteIdUsed(id))
        {
            id = (id + 1) % votes.list.Count;
        }

        Vote vote = votes.list[id];
        generatedVotes.list.Add(vote);

        voteUI.id = id;

        voteUI.question.text = vote.question;
        voteUI.option.text = string.Empty;
        voteUIs.Add(voteUI);

        // Joins options with newlines, none after the last, so [A, B] becomes "A\nB".
        for (int j = 0; j < vote.options.Count; j++)
        {
            voteUI.option.text += vote.options[j];

            if (j + 1 < vote.options.Count)
            {
                voteUI.option.text += "\n";
            }
        }

        StartCoroutine(StartVote(i, vote));
    }

    IEnumerator StartVote(int id, Vote vote)
    {
        Debug.Log(Globals.url + "startvote/" + id + "/" + JsonConvert.SerializeObject(vote.options));
        // The options list is sent as JSON, URL-escaped so it fits in the request path.
        WWW www = new WWW(Globals.url + "startvote/" + id + "/" + System.Uri.EscapeDataString(JsonConvert.SerializeObject(vote.options)));
        yield return www;
    }
    IEnumerator StopVote()
    {
        for (int i = 0; i < voteUIs.Count; i++)
        {
            StartCoroutine(VoteResults.instance.RetrieveResults(i));
        }

        // Removes from the front until empty, so voteUIs is clear before the next round generates.
        while (voteUIs.Count > 0)
        {
            Destroy(voteUIs[0].gameObject);
            voteUIs.RemoveAt(0);
        }

        Debug.Log(Globals.url + "stopvote/");

        WWW www = new WWW(Globals.url + "stopvote/");
        yield return www;
    }

    IEnumerator StopVote(int id)
    {
        Debug.Log(Globals.url + "stopvote/" + id);

        WWW www = new WWW(Globals.url + "stopvote/" + id);
        yield return www;
    }
    IEnumerator StartLifecycle()
    {
        Generate();
        
        float time = 20;

        float t = time;

        // Shows whole seconds, padding a single digit with a zero: 15.2 shows 00:15 and 9.7 shows
        // 00:09.
        while (t > 0)
        {
            if ((int)t > 9)
            {
                foreach (VoteUIElem obj in voteUIs)
                {
                    obj.time.text = "00:" + ((int)t);
                }
            }
            else
            {
                foreach (VoteUIElem obj in voteUIs)
                {
                    obj.time.text = "00:0" + ((int)t);
                }
            }

            yield return 0;
            t -= Time.deltaTime;
        }

        StartCoroutine(StopVote());

        yield return new WaitForSeconds(5);
        // Starts a fresh run of this coroutine instead of looping, and this run then ends.
        StartCoroutine(StartLifecycle());
        yield return 0;
    }
}
