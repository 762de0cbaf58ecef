/*
 * Holds registration rows per quality in lists that grow on demand, filling gaps with blank rows
 * that carry only their row number. SetData and UpdateExchangeCount write into one row, and
 * GetQualityData pads the list to the table's length before copying it out. For example, SetData
 * for row 3 on an empty quality creates rows 1 and 2 blank. Row numbers below 1 index out of
 * range.
 */
using System.Collections.Generic;

// 武将录(卡牌登记)的状态, 按品质分页; 行号从1开始, datas[row - 1]
public class CardRegistManager
{
    Dictionary<int, List<CardRegistData>> _datas = new Dictionary<int, List<CardRegistData>>();

    public void Init()
    {
        _datas.Clear();
    }

    public void SetData(int quality, CardRegistData data)
    {
        List<CardRegistData> rows = GetRows(quality, data.row);
        rows[data.row - 1] = data;
    }

    public void UpdateExchangeCount(int quality, int row, int exchangeCount)
    {
        List<CardRegistData> rows = GetRows(quality, row);
        CardRegistData data = rows[row - 1];
        data.exchangeCount = exchangeCount;
        rows[row - 1] = data;
    }

    // 行数与该品质的登记表相同
    public CardRegistQualityData GetQualityData(int quality)
    {
        // A list that is already longer than the table, from a SetData past its end, is returned
        // whole.
        List<CardRegistData> rows = GetRows(quality, DAO.CardRegisterTable.GetCardRegister(quality).Length);
        return new CardRegistQualityData() { datas = rows.ToArray() };
    }

    List<CardRegistData> GetRows(int quality, int count)
    {
        List<CardRegistData> rows;
        if (!_datas.TryGetValue(quality, out rows))
        {
            rows = new List<CardRegistData>();
            _datas.Add(quality, rows);
        }
        // Each added row gets its own number, Count + 1, before it joins the list, so blank rows
        // 1..n stay numbered.
        while (rows.Count < count)
        {
            rows.Add(new CardRegistData() { row = rows.Count + 1 });
        }
        return rows;
    }
}
