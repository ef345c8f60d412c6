/*
 * Keeps the current weather and beast behaviour on a singleton and exposes them through static
 * getters and setters. The getters return defaults, none and sleepy, when no instance exists. On
 * start, a coroutine loops forever: clear weather for 10 seconds, then a random non-none weather
 * for 20 seconds. Each weather change goes to WeatherUI's icon, and each beast change goes to
 * Beast.instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoteEffectManager : MonoBehaviour
{
    public static VoteEffectManager instance;

    Weather weather;
    BeastAnger beastBehaviour;

    float t = 5;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        StartCoroutine(RandomWeather());
    }
    private void Update()
    {
    }

    IEnumerator RandomWeather()
    {
        while (true)
        {
            ChangeWeather(Weather.none);
            yield return new WaitForSeconds(10f);
            // Random.Range with ints excludes the upper bound, so this picks 1 to 3 (rockBoost,
            // sciBoost or papBoost) and never none.
            ChangeWeather((Weather)Random.Range(1, 4));
            yield return new WaitForSeconds(20f);
        }
    }

    public static void ChangeBeast(BeastAnger b)
    {
        if (instance != null)
        {
            instance.beastBehaviour = b;
            Beast.instance.ChangeBehaviour(b);
        }
    }

    public static BeastAnger GetBeastBehaviour()
    {
        if (instance != null)
        {
            return instance.beastBehaviour;
        }

        return BeastAnger.sleepy;
    }

    public static void ChangeWeather(Weather w)
    {
        if (instance != null)
        {
            instance.weather = w;
            WeatherUI.ChangeWeatherIcon(w);
        }
    }
    public static Weather GetWeather()
    {
        if (instance != null)
        {
            return instance.weather;
        }
        return Weather.none;
    }
}
