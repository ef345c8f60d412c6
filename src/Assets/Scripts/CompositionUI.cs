/*
 * Each frame copies the three per-type gladiator counts from GladiatorManager.typeComposition into
 * three assigned labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompositionUI : MonoBehaviour
{
    public Text[] text;

    void Update()
    {
        text[0].text = "" + GladiatorManager.typeComposition[0];
        text[1].text = "" + GladiatorManager.typeComposition[1];
        text[2].text = "" + GladiatorManager.typeComposition[2];
    }
}
