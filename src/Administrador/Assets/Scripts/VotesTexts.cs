/*
 * Holds lists of question and option texts; its Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VotesTexts : MonoBehaviour
{
    public List<Text> questions = new List<Text>();
    public List<Text> options = new List<Text>();

    #region Debug
    void Start()
    {
    }

    void Update()
    {
    }
    #endregion
}
