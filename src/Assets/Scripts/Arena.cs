/*
 * Publishes the arena's border half-extents through a static instance that gladiator code reads.
 */
using UnityEngine;
public class Arena : MonoBehaviour
{
    public static Arena instance;
    public Vector2 arenaBorder;

    private void Awake()
    {
        instance = this;
    }
}
