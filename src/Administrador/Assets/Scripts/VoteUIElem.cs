/*
 * Holds references to one vote's on-screen texts and the index of the vote it shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoteUIElem : MonoBehaviour
{
    public Text question;
    public Text option;
    public Text vote;
    public Text time;
    public int id;
}
