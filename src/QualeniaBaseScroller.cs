using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The card objects of one zone of the board, laid out in a row from left to right.
/// </summary>
public class QualeniaBaseScroller : MonoBehaviour
{
    public List<GameObject> elements = new List<GameObject>();
    public float spacing = 1.2f;

    private Dictionary<int, TransformStruct> mLocs = new Dictionary<int, TransformStruct>();

    public void ResetElements(GameObject[] objs)
    {
        elements = objs.ToList();
        mLocs.Clear();
        Layout();
    }

    public void Insert(GameObject obj, int index)
    {
        if (index < 0 || index > elements.Count)
        {
            elements.Add(obj);
        }
        else
        {
            elements.Insert(index, obj);
        }
        Layout();
    }

    public void Remove(GameObject obj)
    {
        if (elements.Remove(obj))
        {
            Layout();
        }
    }

    /// <summary>
    /// Keeps a slot's transform as given (e.g. a card turned face up).
    /// </summary>
    public void SetLoc(int index, TransformStruct t)
    {
        mLocs[index] = t;
        Layout();
    }

    public void Layout()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            GameObject e = elements[i];
            if (e == null)
            {
                continue;
            }
            e.transform.SetParent(transform, false);
            if (mLocs.ContainsKey(i))
            {
                mLocs[i].ApplyTo(e.transform);
            }
            else
            {
                e.transform.localPosition = new Vector3(i * spacing, 0, 0);
            }
        }
    }
}
