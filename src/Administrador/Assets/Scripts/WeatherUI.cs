/*
 * Shows the current weather as an icon with two shine images that turn in opposite directions.
 * ChangeWeatherIcon, the static entry point, starts a coroutine that sets or hides the icon and
 * fades the shines over about one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeatherUI : MonoBehaviour
{
    public static WeatherUI instance;

    public Image icon, shine, shineTop;
    public Sprite[] weatherIcons;

    float shineRot = 0;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        ChangeWeatherIcon(Weather.none);
    }

    void Update()
    {
        shine.transform.Rotate(0, 0, Time.deltaTime * 20);
        shineTop.transform.Rotate(0, 0, Time.deltaTime * -15);
    }

    IEnumerator ChangeCorout(Weather w)
    {
        if (w != Weather.none)
        {
            icon.color = new Color(1, 1, 1, 1);
            // The icons hold one sprite per non-none weather, so rockBoost (1) uses index 0.
            icon.sprite = weatherIcons[(int)w - 1];
        }
        else
        {
            icon.color = new Color(1, 1, 1, 0);
        }

        float t = 0;

        // Over one second the top shine fades out fully; the main shine fades only to 0.8 alpha
        // when a weather is showing, otherwise out fully.
        while (t < 1)
        {
            shineTop.color = new Color(1, 1, 1, 1 - t);

            if (w != Weather.none)
            {
                shine.color = new Color(1, 1, 1, 1 - t * 0.2f);
            }
            else
            {
                shine.color = new Color(1, 1, 1, 1 - t);
            }
            yield return 0;
            t += Time.deltaTime;
        }

        yield return 0;
    }

    public static void ChangeWeatherIcon(Weather w)
    {
        if (instance != null)
        {
            instance.StartCoroutine(instance.ChangeCorout(w));
        }
    }
}
