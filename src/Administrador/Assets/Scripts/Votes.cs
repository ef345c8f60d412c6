/*
 * Holds a list of Vote entries, empty when newly made.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class Votes
{
    public List<Vote> list = new List<Vote>();
}
