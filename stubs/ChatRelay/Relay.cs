// Replaces the chat relay server that Globals.url names: it takes the chat typed on its standard input, one
// message a line as "<user> <message>", and serves the game's commands and votes on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace ChatRelay
{
    public class Command
    {
        public int id;
        public string user;
        public string command;
        public string attacks;
    }

    class Poll
    {
        public List<string> options;
        public bool open = true;
        public Dictionary<string, string> ballots = new Dictionary<string, string>();
    }

    public class Relay
    {
        readonly List<Command> commands = new List<Command>();
        readonly Dictionary<int, Poll> polls = new Dictionary<int, Poll>();
        readonly HttpListener listener = new HttpListener();

        public Relay(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Relay relay = new Relay(port);
            Console.WriteLine("Chat relay on http://127.0.0.1:" + port + "/, type <user> <message>");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                relay.Chat(line);
            }
            Thread.Sleep(Timeout.Infinite);
        }

        // "bob vote rampage" counts in each open vote that has the option; any other message is relayed as a Command.
        public void Chat(string line)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                return;
            }
            string rest = words.Length > 2 ? words[2].Trim() : string.Empty;
            lock (this)
            {
                if (words[1] == "vote")
                {
                    foreach (Poll poll in polls.Values.Where(p => p.open && p.options.Contains(rest)))
                    {
                        poll.ballots[words[0]] = rest;
                    }
                }
                else
                {
                    commands.Add(new Command { id = commands.Count + 1, user = words[0], command = words[1], attacks = rest });
                }
            }
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer;
                lock (this)
                {
                    answer = Answer(Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/').Split('/', 3));
                }
                context.Response.StatusCode = answer == null ? 404 : 200;
                byte[] body = Encoding.UTF8.GetBytes(answer ?? string.Empty);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        string Answer(string[] path)
        {
            switch (path[0])
            {
                case "commands":
                    int after = path.Length > 1 ? int.Parse(path[1]) : 0;
                    return JsonConvert.SerializeObject(commands.Where(c => c.id > after));
                case "startvote":
                    polls[int.Parse(path[1])] = new Poll { options = JsonConvert.DeserializeObject<List<string>>(path[2]) };
                    return "started";
                case "stopvote":
                    foreach (KeyValuePair<int, Poll> poll in polls.Where(p => path.Length == 1 || p.Key == int.Parse(path[1])))
                    {
                        poll.Value.open = false;
                    }
                    return "stopped";
                case "votes":
                    Poll asked;
                    if (!polls.TryGetValue(int.Parse(path[1]), out asked))
                    {
                        return "{}";
                    }
                    return JsonConvert.SerializeObject(asked.options.ToDictionary(o => o, o => asked.ballots.Values.Count(v => v == o).ToString()));
            }
            return null;
        }
    }
}
