/*
 * Polls the relay server every five seconds for chat commands and hands them to the gladiator
 * code. The reply is read as a JSON list of Command. Commands that start with 'j' spawn a new
 * gladiator for that user, and commands that start with 'c' replace the attack list of that user's
 * existing gladiator. counter keeps the id of the last command handled; once it is nonzero, polls
 * ask for the commands/{counter} path instead of the full list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class Command
{
    public int id;
    public string user;
    public string command;
    public string attacks;
}

public class ChatRetriever : MonoBehaviour
{
    public int counter = 0;

    public List<Command> commands = new List<Command>();
    void Start()
    {
        StartCoroutine(StartLifecycle());
    }

    void Update()
    {
    }

    IEnumerator StartLifecycle()
    {
        WWW www = new WWW(
            Globals.url + "commands");

        if (counter != 0)
        {
            www = new WWW(
            Globals.url + "commands/" + counter
            );
        }
        

        yield return www;

        try
        {
            // A null or malformed reply becomes an empty list, so that poll handles nothing and
            // counter stays the same.
            commands = JsonConvert.DeserializeObject<List<Command>>(www.text) ?? new List<Command>();
        }
        catch (JsonException)
        {
            commands = new List<Command>();
        }

        if(commands.Count != 0)
        {
            foreach(Command c in commands)
            {
                HandleCommand(c);
            }
            // Takes the id of the last element of the reply, so the server's ordering decides
            // which id is stored.
            counter = commands[commands.Count - 1].id;
        }

        yield return new WaitForSeconds(5);
        // Each cycle starts a fresh coroutine for the next poll, which makes the polling loop run
        // forever.
        StartCoroutine(StartLifecycle());
        yield return 0;
    }

    void HandleCommand(Command c)
    {
        // Only the first character of command is checked. Duplicate joins are ignored by NewJoin,
        // and SetAttackList ignores strings that are not made of r, p and s.
        if(c.attacks != string.Empty)
        {
            if(c.command[0] == 'j')
            {
                GladiatorManager.NewJoin(c.attacks, c.user);
            }else if(c.command[0] == 'c')
            {
                Gladiator g;
                if (GladiatorManager.gladiatorsDict.TryGetValue(c.user, out g))
                {
                    g.SetAttackList(c.attacks);
                }
            }
        }
    }

}
