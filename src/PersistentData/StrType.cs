/*
 * Three strengthening stat kinds, Atk, Def and Hp, numbered zero to two.
 */
namespace PersistentData
{
    public enum StrType
    {
        Atk = 0,
        Def = 1,
        Hp = 2,
    }
}
