/*
 * Holds the base URL that ChatRetriever appends the command paths to.
 */
using UnityEngine;

public static class Globals
{
    public static string url = "https://chat-relay.example/";
}
