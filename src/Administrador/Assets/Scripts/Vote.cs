/*
 * Serializable data for one vote: its question and its answer options.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class Vote
{
    public string question;
    public List<string> options = new List<string>();
}
