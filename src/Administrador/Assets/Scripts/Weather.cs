/// <summary>
/// Weather kinds; the values after none index WeatherUI's icons from zero.
/// </summary>
public enum Weather
{
    none,
    rockBoost,
    sciBoost,
    papBoost
}
