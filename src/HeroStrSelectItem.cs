/// <summary>
/// Displays one hero's attack, defence and HP strengthen levels, along with the name and job icon,
/// in a selectable list entry. Assigning heroInfo fills every label and compares each level with
/// Page.GetQualityMaxLevel for the hero's quality. It starts one endless StrLevelToMax coroutine
/// for each stat that has reached that cap. The setter first stops all coroutines on the entry, so
/// reusing it for another hero leaves no old blink loop writing to its labels. When all three stats
/// are capped, the entry switches to DarkLight button mode.
/// </summary>
public class HeroStrSelectItem : HeroHeadItem
{
    /// <summary>
    /// Shared 0.05 second fade tick, created on first use and then reused by every entry's
    /// coroutines.
    /// </summary>
    private static UnityEngine.WaitForSeconds wfs = null;
    public UILabel atkStrLabel;
    public UILabel atkLvLabel;
    public UILabel defStrLabel;
    public UILabel defLvLabel;
    public UILabel hpStrLabel;
    public UILabel hpLvLabel;
    public UILabel nameLabel;
    private HeroInfo heroInfo2;

    public HeroInfo heroInfo
    {
        get
        {
            return this.heroInfo2;
        }
        set
        {
            base.StopAllCoroutines();
            this.heroInfo2 = value;
            this.jobSprite.spriteName = HeroHeadItem.Job2Sprite(this.heroInfo2.cardData.job);
            this.headIcon.heroInfo = this.heroInfo2;
            this.atkStrLabel.text = this.heroInfo2.atkStrLevel.ToString();
            bool atkMax = false;
            bool defMax = false;
            bool hpMax = false;
            if (this.heroInfo2.atkStrLevel == Page.GetQualityMaxLevel(value.quality))
            {
                atkMax = true;
                base.StartCoroutine(this.StrLevelToMax(this.atkStrLabel, this.atkLvLabel));
            }
            this.defStrLabel.text = this.heroInfo2.defStrLevel.ToString();
            if (value.defStrLevel == Page.GetQualityMaxLevel(value.quality))
            {
                defMax = true;
                base.StartCoroutine(this.StrLevelToMax(this.defStrLabel, this.defLvLabel));
            }
            this.hpStrLabel.text = this.heroInfo2.hpStrLevel.ToString();
            if (value.hpStrLevel == Page.GetQualityMaxLevel(value.quality))
            {
                hpMax = true;
                base.StartCoroutine(this.StrLevelToMax(this.hpStrLabel, this.hpLvLabel));
            }
            this.nameLabel.text = this.heroInfo2.name;
            // Only a hero with all three stats capped is dimmed; one or two capped stats just
            // blink.
            if (atkMax && defMax && hpMax)
            {
                base.btnMode = ItemBtnMode.DarkLight;
            }
        }
    }

    /// <summary>
    /// Each pass fades in the level number with its 'Lv:' prefix, holds for 0.9 s and fades out. It
    /// then fades in a green ' MAX' in the prefix label, holds and fades out again. Alpha moves by
    /// 0.1 per 0.05 s tick, so each fade takes about half a second.
    /// </summary>
    private System.Collections.IEnumerator StrLevelToMax(UILabel countLabel, UILabel lvLabel)
    {
        if (wfs == null)
        {
            wfs = new UnityEngine.WaitForSeconds(0.05f);
        }
        // Captures the level text and prefix colour so that every pass can restore them after the
        // green MAX phase.
        string initStr = countLabel.text;
        UnityEngine.Color initColor = lvLabel.color;
        UnityEngine.WaitForSeconds holdWfs = new UnityEngine.WaitForSeconds(0.9f);
        while (true)
        {
            countLabel.color = UnityEngine.Color.white;
            countLabel.text = initStr;
            lvLabel.text = "Lv:";
            lvLabel.color = initColor;
            countLabel.alpha = 0f;
            while (countLabel.alpha < 1f)
            {
                countLabel.alpha += 0.1f;
                lvLabel.alpha = countLabel.alpha;
                yield return wfs;
            }
            countLabel.alpha = 1f;
            yield return holdWfs;
            while (countLabel.alpha > 0f)
            {
                countLabel.alpha -= 0.1f;
                lvLabel.alpha = countLabel.alpha;
                yield return wfs;
            }
            countLabel.color = UnityEngine.Color.green;
            countLabel.alpha = 0f;
            lvLabel.color = UnityEngine.Color.green;
            lvLabel.alpha = 0f;
            lvLabel.text = " MAX";
            while (lvLabel.alpha < 1f)
            {
                lvLabel.alpha += 0.1f;
                yield return wfs;
            }
            lvLabel.alpha = 1f;
            yield return holdWfs;
            while (lvLabel.alpha > 0f)
            {
                lvLabel.alpha -= 0.1f;
                yield return wfs;
            }
        }
    }
}
