/*
 * Keeps the player's card fragments as one entry per fragment id. SetCardFragments replaces
 * everything, while AddCardFragments merges counts into what is there. GetFragments builds display
 * infos only for entries with a positive count. Entries whose count drops to zero or below stay in
 * the list but are hidden from GetFragments.
 */
using System.Collections.Generic;
using GameNetwork.Data;

// 卡牌碎片
public class CardFragmentManager
{
    List<CardFragment> _fragments = new List<CardFragment>();

    public void SetCardFragments(CardFragment[] fragments)
    {
        _fragments.Clear();
        AddCardFragments(fragments);
    }

    public void AddCardFragments(CardFragment[] fragments)
    {
        if (fragments == null)
        {
            return;
        }
        foreach (CardFragment fragment in fragments)
        {
            // Duplicates merge even within one incoming array. For example, a stored count of 3
            // and an incoming count of 2 for the same id give 5.
            int index = _fragments.FindIndex(f => f.cardFragmentId == fragment.cardFragmentId);
            if (index < 0)
            {
                _fragments.Add(fragment);
            }
            else
            {
                CardFragment f = _fragments[index];
                f.cardFragmentCount += fragment.cardFragmentCount;
                _fragments[index] = f;
            }
        }
    }

    public CardFragmentInfo[] GetFragments()
    {
        List<CardFragmentInfo> infos = new List<CardFragmentInfo>();
        foreach (CardFragment fragment in _fragments)
        {
            // Building a CardFragmentInfo queries the tables, so empty entries are skipped before
            // that cost.
            if (fragment.cardFragmentCount <= 0)
            {
                continue;
            }
            infos.Add(new CardFragmentInfo(fragment));
        }
        return infos.ToArray();
    }
}
