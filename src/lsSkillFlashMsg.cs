/*
 * Carries a skill flash's texture, name and resource path, and posts once these are set.
 */
using UnityEngine;

public class lsSkillFlashMsg : lsGameMessage
{
    public Texture tex;
    public string skillName;
    public string fullResource;

    public lsSkillFlashMsg(Texture tex, string skillName, string fullResource)
    {
        this.tex = tex;
        this.skillName = skillName;
        this.fullResource = fullResource;
        Post();
    }
}
