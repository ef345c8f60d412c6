/*
 * Keeps one name label per gladiator and moves it above that gladiator in screen space each frame.
 * Labels are cloned from a hidden template, reused by list index, and destroyed when there are
 * more labels than gladiators. The leader marker follows the gladiator at LeaderBoard.ranking[0].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NickViewer : MonoBehaviour
{
    public List<Text> names;
    public Text template;
    public Image first;

    void Start()
    {
        names = new List<Text>();
    }

    static public Vector2 GetScreenPos(Vector3 pos)
    {
        // Converts to a pixel offset from the screen centre, rescaled to a 1080-pixel-tall
        // reference; on a 540-pixel-tall screen the offset is doubled.
        Vector2 viewportPos = Camera.main.WorldToScreenPoint(pos);
        Vector2 res = new Vector2(viewportPos.x - Screen.width/2f, viewportPos.y - Screen.height/2f);
        res *= 1080f/Screen.height;

        return res;
    }

    void Update()
    {
        List<Gladiator> gList = GladiatorManager.instance.gladiators;
        int i = 0;
        Text t;
        float cameraSize = Camera.main.orthographicSize;

        foreach (Gladiator g in gList)
        {
            if (i >= names.Count)
            {
                t = Instantiate<Text>(template);
                // Parented next to the template and reset to unit scale so that it matches the
                // template's canvas layout.
                t.transform.SetParent(template.transform.parent);
                t.gameObject.SetActive(true);
                t.transform.localScale = Vector3.one;
                names.Add(t);
            }
            else
            {
                t = names[i];
            }

            // The vertical offset shrinks as the camera zooms out: orthographic size 5 puts the
            // label 86.4 units up.
            Vector2 pos = GetScreenPos(g.transform.position) + new Vector2(0, 432f/cameraSize);

            if (g == LeaderBoard.instance.ranking[0])
            {
                first.rectTransform.anchoredPosition = pos + new Vector2(0, 80);
            }

            t.rectTransform.anchoredPosition = pos;
            t.text = gList[i].gameObject.name;
            t.gameObject.name = t.text;


            i++;
        }

        while (names.Count > i)
        {
            Destroy(names[i].gameObject);
            names.RemoveAt(i);
        }
    }
}
