/*
 * A single shared particle system that moves to a given position and emits one particle there, so
 * it serves every slash.
 */
using UnityEngine;

public class SlashEffect : MonoBehaviour
{
    public static SlashEffect instance;

    ParticleSystem ps;
    private void Awake()
    {
        instance = this;
        ps = this.GetComponent<ParticleSystem>();
    }
    public static void SpawnSlash(Vector3 pos)
    {
        // Does nothing when called before Awake has run or when no instance exists in the scene.
        if (instance != null)
        {
            instance.transform.position = pos;
            instance.ps.Emit(1);
        }
    }
}
