// Stand-in for the NGUI add-on (UI): the widgets the game names, holding only the values it sets.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UIProgressBar : MonoBehaviour
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp(value, 0f, 1f); }
    }
}

// Lays its active children out in a row, cellWidth apart.
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    public void Reposition()
    {
        int slot = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(slot * cellWidth, 0f, 0f);
                slot++;
            }
        }
    }
}

// Keeps a UI widget over a world object; the text screen has no projection, so it only holds the links.
public class UIFollowTarget : MonoBehaviour
{
    public Camera gameCamera;
    public Camera uiCamera;
    public Transform target;
}

// Floating texts: kept in a list that the screen printer reads.
public class HUDText : MonoBehaviour
{
    public List<string> texts = new List<string>();

    public void Add(object text, Color c, float stayDuration)
    {
        texts.Add(text == null ? "" : text.ToString());
    }
}
