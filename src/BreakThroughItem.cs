/*
 * Only holds stat, name and level label references plus a heroInfo field for a breakthrough hero
 * entry; it has no behavior.
 */
using UnityEngine;
using PersistentData;
using Data;

public class BreakThroughItem : HeroHeadItem
{
    public UILabel atkLabel;
    public UILabel defLabel;
    public UILabel hpLabel;
    public UILabel nameLabel;

    public GameObject preLevelLabelObj;//进阶前区域
    public UILabel levelLabel;//进阶前等级 
    public GameObject postLevelLabelObj;//进阶后区域

    [HideInInspector]
    public HeroInfo heroInfo;
}
