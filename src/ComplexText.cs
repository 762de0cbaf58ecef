using UnityEngine;

/// <summary>
/// Text made of parts (JSON.FromJson: text, offsetY, size, lineSpace, ...): one label per part, each below
/// the one before.
/// </summary>
public class ComplexText : MonoBehaviour
{
    public string json
    {
        set
        {
            Transform trans = GetComponent<Transform>();
            for (int i = trans.childCount - 1; i >= 0; i--)
            {
                Destroy(trans.GetChild(i).gameObject);
            }
            ComplexTextDataItem[] items = JSON.FromJson(value);
            float y = 0f;
            for (int i = 0; i < items.Length; i++)
            {
                GameObject go = new GameObject("text" + i);
                go.transform.parent = trans;
                UILabel label = go.AddComponent<UILabel>();
                label.text = items[i].text;
                y -= items[i].offsetY;
                go.transform.localPosition = new Vector3(0f, y, 0f);
                y -= items[i].size + items[i].lineSpace;
            }
        }
    }
}
