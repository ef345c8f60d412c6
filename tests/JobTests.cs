/*
 * Tests of the arena game. Each one rebuilds the scene with Game.Arena, which clears the frames
 * and the gladiator dictionary and starts a fresh relay on a free port. The tests then drive the
 * game through chat on that relay, direct calls on gladiators and on VoteEffectManager, and
 * stepped frames. They run one at a time, as the assembly attribute in Game.cs disables parallel
 * tests, because they share static managers and Globals.url.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Reads the manager's live list on each access, so after joins or deaths it gives the current
    /// gladiators rather than a snapshot.
    /// </summary>
    static List<Gladiator> Gladiators
    {
        get { return GladiatorManager.instance.gladiators; }
    }

    [Fact]
    public void SetAttackListTakesRpsAndSetsTheMajorityType()
    {
        Game.Arena();
        Gladiator g = Gladiators[0];

        // "rrps" gives rock, rock, paper, scissor, and rock, which appears twice, becomes the
        // type.
        Assert.True(g.SetAttackList("rrps"));
        Assert.Equal(new[] { AttackType.rock, AttackType.rock, AttackType.paper, AttackType.scissor }, g.attackList);
        Assert.Equal(AttackType.rock, g.type);
        g.ChangeAttacks("pps");
        Assert.Equal(AttackType.paper, g.type);
        // With one of each letter, the test expects scissor, so a tie does not keep the earlier
        // paper type.
        Assert.True(g.SetAttackList("rps"));
        Assert.Equal(AttackType.scissor, g.type);

        // Empty input and an unknown letter both return false and leave the three attacks from
        // "rps" in place.
        Assert.False(g.SetAttackList(""));
        Assert.False(g.SetAttackList("rpx"));
        Assert.Equal(3, g.attackList.Length);
    }

    [Fact]
    public void GladiatorsDuelUntilOneFallsAndTheManagerSpawnsBackToThree()
    {
        Game.Arena();
        // The beast test below shows a sleepy beast neither moves nor attacks, so here kills come
        // from duels.
        VoteEffectManager.ChangeBeast(BeastAnger.sleepy);
        HashSet<Gladiator> seen = new HashSet<Gladiator>();

        // Allows up to 600 game seconds (18000 frames). It gathers every gladiator that appears,
        // since a fallen one leaves the list.
        Game.Until(() =>
        {
            seen.UnionWith(Gladiators);
            return Gladiators.Any(g => g.killCount > 0);
        }, 600);

        Assert.Contains(seen, g => !g.isTargetable() && !Gladiators.Contains(g));
        Assert.True(SlashEffect.instance.GetComponent<ParticleSystem>().emitted > 0);
        // One more frame lets the manager refill the arena to three.
        Game.Run(Game.Dt);
        Assert.Equal(3, Gladiators.Count);
    }

    [Fact]
    public void ChatJoinAndChangeReachTheGameThroughTheRelay()
    {
        Game.Arena();
        Arena.instance.arenaBorder = new Vector2(100, 100);
        Game.relay.Chat("alice join rps");
        // Until sleeps 1 ms per frame, so the relay thread can answer the game's requests for new
        // commands.
        Game.Until(() => GladiatorManager.gladiatorsDict.ContainsKey("alice"));
        Gladiator alice = GladiatorManager.gladiatorsDict["alice"];
        Assert.Contains(alice, Gladiators);
        Assert.Equal(new[] { AttackType.rock, AttackType.paper, AttackType.scissor }, alice.attackList);

        Game.relay.Chat("alice join ss");
        Game.relay.Chat("bob join");
        Game.relay.Chat("alice change pp");
        Game.relay.Chat("alice change rx");
        Game.relay.Chat("carol join r");
        // carol's join is the last message sent, so once she appears the earlier messages have
        // been handled. alice's second join is ignored, bob joins with no attacks and is refused,
        // "pp" is applied and "rx" is rejected.
        Game.Until(() => GladiatorManager.gladiatorsDict.ContainsKey("carol"));

        Assert.Single(Gladiators, g => g.name == "alice");
        Assert.False(GladiatorManager.gladiatorsDict.ContainsKey("bob"));
        Assert.Equal(new[] { AttackType.paper, AttackType.paper }, alice.attackList);
        Assert.Equal(AttackType.paper, alice.type);

        // A poll that fails leaves the polling going.
        string url = Globals.url;
        // The relay splits "down/..." into a path whose first part is "down". Answer gives null
        // for that, so every request fails with 404 for six game seconds.
        Globals.url = url + "down/";
        Game.Run(6);
        Globals.url = url;
        Game.relay.Chat("dave join s");
        Game.Until(() => GladiatorManager.gladiatorsDict.ContainsKey("dave"));
    }

    // A tie makes both parry; the winner attacks and the loser is knocked back, further when the weather boosts.
    [Fact]
    public void DuelFollowsRockPaperScissorsAndTheWeather()
    {
        Game.Arena();
        VoteEffectManager.ChangeBeast(BeastAnger.sleepy);
        Gladiator a = Gladiators[0], b = Gladiators[1], c = Gladiators[2];

        // Places the pair 0.4 apart, clears the pending pairs and pairs the two by hand. It then
        // returns the highest summed speed seen over 15 frames, half a game second.
        float Duel(Gladiator attacker, AttackType mine, Gladiator other, AttackType theirs)
        {
            attacker.transform.position = new Vector3(2, 2, 0);
            other.transform.position = new Vector3(2.4f, 2, 0);
            attacker.currentAttack = mine;
            other.currentAttack = theirs;
            GladiatorManager.instance.pairQueue.Clear();
            attacker.Pair(other);
            other.Pair(attacker);
            attacker.Duel();
            float fastest = 0;
            for (int i = 0; i < 15; i++)
            {
                Game.Run(Game.Dt);
                fastest = Mathf.Max(fastest, attacker.GetComponent<Rigidbody2D>().velocity.magnitude + other.GetComponent<Rigidbody2D>().velocity.magnitude);
            }
            return fastest;
        }

        // Scissor against scissor is a tie, so neither moves and both animators set parry.
        Assert.Equal(0, Duel(a, AttackType.scissor, b, AttackType.scissor));
        Assert.True(a.GetComponent<Animator>().parameters["parry"] && b.GetComponent<Animator>().parameters["parry"]);

        // Paper beats rock, so a attacks and the summed speed must exceed 5.
        float knocked = Duel(a, AttackType.paper, b, AttackType.rock);
        Assert.True(a.GetComponent<Animator>().parameters["attack"]);
        Assert.True(knocked > 5);

        VoteEffectManager.ChangeWeather(Weather.sciBoost);
        // Here the attacker c holds rock against a's paper. Under sciBoost the peak speed must
        // exceed 1.5 times the unboosted knockback.
        Assert.True(Duel(c, AttackType.rock, a, AttackType.paper) > knocked * 1.5f);
    }

    [Fact]
    public void BeastChasesItsTargetUnlessSleepy()
    {
        Game.Arena();
        Animator animator = Beast.instance.GetComponent<Animator>();
        Game.Until(() => animator.parameters.ContainsKey("attack"));
        // Either the beast has reached its target within 0.4 units or that target can no longer be
        // targeted.
        Assert.True(Vector3.Distance(Beast.instance.transform.position, GladiatorManager.GetBeastTarget().transform.position) < 0.4f
            || !GladiatorManager.GetBeastTarget().isTargetable());

        // Clearing the parameters means any attack seen later must have been set after this point.
        animator.parameters.Clear();
        VoteEffectManager.ChangeBeast(BeastAnger.sleepy);
        // Half a second to settle; after that the position must stay the same for 15 seconds.
        Game.Run(0.5f);
        Vector3 asleep = Beast.instance.transform.position;
        Game.Run(15);
        Assert.Equal(asleep, Beast.instance.transform.position);
        Assert.False(animator.parameters.ContainsKey("attack"));

        VoteEffectManager.ChangeBeast(BeastAnger.angry);
        Game.Until(() => animator.parameters.ContainsKey("attack"));
    }

    [Fact]
    public void WeatherCyclesAndWeatherUIShowsTheBoost()
    {
        Game.Arena();
        Image icon = WeatherUI.instance.icon;
        // Times add up: at 1 s no weather and the icon is hidden, at 11 s a weather is shown with
        // a sprite named after it, and at 31 s the weather is gone again.
        Game.Run(1);
        Assert.Equal(Weather.none, VoteEffectManager.GetWeather());
        Assert.Equal(0, icon.color.a);
        Assert.InRange(WeatherUI.instance.shine.transform.localRotation.eulerAngles.z, 20, 22);

        Game.Run(10);
        Assert.NotEqual(Weather.none, VoteEffectManager.GetWeather());
        Assert.Equal(VoteEffectManager.GetWeather().ToString(), icon.sprite.name);
        Assert.Equal(1, icon.color.a);

        Game.Run(20);
        Assert.Equal(Weather.none, VoteEffectManager.GetWeather());
        Assert.Equal(0, icon.color.a);
    }

    [Fact]
    public void LeaderBoardNameLabelsAndCompositionFollowTheGladiators()
    {
        GameObject canvas = Game.Arena();
        VoteEffectManager.ChangeBeast(BeastAnger.sleepy);
        // dave makes four gladiators. Index 1, with 2 kills, heads the board, row 3 shows "0" and
        // row 4 is empty.
        GladiatorManager.NewJoin("rrp", "dave");
        Gladiators[1].killCount = 2;
        Game.Run(Game.Dt);

        Assert.Equal(Gladiators[1].name, LeaderBoard.instance.textNames[0].text);
        Assert.Equal("2", LeaderBoard.instance.textKill[0].text);
        Assert.Equal("0", LeaderBoard.instance.textKill[3].text);
        Assert.Equal(string.Empty, LeaderBoard.instance.textNames[4].text);

        NickViewer nicks = canvas.GetComponentInChildren<NickViewer>();
        Assert.Equal(Gladiators.Select(g => g.name), nicks.names.Select(t => t.text));
        // The first label sits 80 units above the name of Gladiators[1], the gladiator with the
        // most kills.
        Assert.Equal(nicks.names[1].rectTransform.anchoredPosition + new Vector2(0, 80), nicks.first.rectTransform.anchoredPosition);

        Text[] composition = canvas.GetComponentInChildren<CompositionUI>().text;
        for (int i = 0; i < 3; i++)
        {
            // Label i counts the gladiators whose type, cast to int, equals i.
            Assert.Equal(Gladiators.Count(g => (int)g.type == i).ToString(), composition[i].text);
        }

        for (int i = 0; i < 5; i++)
        {
            GladiatorManager.NewJoin("s", "late" + i);
        }
        // Nine gladiators now; index 8 is late4, and its 3 kills beat the 2 set earlier.
        Gladiators[8].killCount = 3;
        Game.Run(Game.Dt);
        Assert.Equal("late4", LeaderBoard.instance.textNames[0].text);
    }

    [Fact]
    public void VoteOpensOnTheRelayClosesAfter20SecondsAndLogsItsResults()
    {
        GameObject canvas = Game.Arena();
        VoteUIElem shown = canvas.GetComponentInChildren<VoteUIElem>();
        VoteGenerator generator = canvas.GetComponentInChildren<VoteGenerator>();
        Vote vote = generator.generatedVotes.list[0];
        Assert.Equal(vote.question, shown.question.text);
        Assert.Equal(string.Join("\n", vote.options), shown.option.text);
        Assert.Equal("00:19", shown.time.text);

        HttpClient client = new HttpClient();
        // The relay answers "{}" until the game has called startvote for poll 0.
        Game.Until(() => client.GetStringAsync(Globals.url + "votes/0").Result != "{}");
        Game.relay.Chat("bob vote " + vote.options[1]);
        Game.Run(17);
        Assert.True(shown != null);
        // The vote closes after 20 seconds and logs each option with its count, bob's option with
        // 1 and option 0 with 0, along with the stopvote request.
        Game.Until(() => Game.log.ToString().Contains(vote.options[1] + " 1"), 10);
        Assert.Contains(vote.options[0] + " 0", Game.log.ToString());
        Assert.Contains("stopvote/", Game.log.ToString());
        Assert.True(shown == null);

        // Poll 0 is closed now, and the relay counts ballots only in open polls. After pressing k,
        // the cleared log must again show bob's option with a count of 1.
        Game.relay.Chat("carol vote " + vote.options[1]);
        Game.log.GetStringBuilder().Clear();
        Input.Press("k");
        Game.Until(() => Game.log.ToString().Contains(vote.options[1] + " 1"), 10);

        generator.votes.list.ForEach(v => v.options.Add("why not?"));
        // The options of poll 0 must come to include the added one, so a later vote is built from
        // the changed list.
        Game.Until(() => client.GetStringAsync(Globals.url + "votes/0").Result.Contains("why not?"), 30);
    }
}
