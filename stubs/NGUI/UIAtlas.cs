// Replacement for NGUI: UIAtlas, the list of sprites a UISprite can show.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        for (int i = 0; i < spriteList.Count; ++i)
        {
            if (spriteList[i].name == name) return spriteList[i];
        }
        return null;
    }
}
