/*
 * Holds game-wide settings as static fields: URLs for the notice page and the config file, bag
 * prices and bundle sizes, caps on currencies and bag counts, and the player levels at which
 * features open.
 */
using UnityEngine;

public class GameConfig
{
    /// <summary>
    /// This field is writable, but URL_CONFIG reads it only once, during static initialization, so
    /// changing it later does not change URL_CONFIG.
    /// </summary>
    public static string CONFIG_FILE_NAME = "configan.json";
    public static string URL_NOTICE = "http://192.168.1.109/sgconfig/index.html";
    /// <summary>
    /// Static initializers run in textual order, so CONFIG_FILE_NAME must stay declared above this
    /// line. Otherwise the concatenation sees null and yields only the folder URL.
    /// </summary>
    public static readonly string URL_CONFIG = "http://192.168.1.109/sgconfig/" + GameConfig.CONFIG_FILE_NAME;

    public static readonly int CARDBAG_PRICE = 50;
    public static readonly int CARDBAG_BUNDLE = 10;

    public static readonly int BUY_RUNEBAG_NEED_LEVEL = 25;
    public static readonly int RUNEBAG_PRICE = 50;
    public static readonly int RUNEBAG_BUNDLE = 10;
    public static readonly int DRAW_STONE_ADJUST_NEED_GOLD = 20;

    public static readonly int RUNEBAG_MAX = 200;
    public static readonly int CARDBAG_MAX = 100;

    public static readonly int PLAYER_ENERGY_INC_DELAY = 360;

    public static readonly int MAX_MONEY = 999999999;
    public static readonly int MAX_GOLD = 99999999;
    public static readonly int MAX_STONE = 999;

    public static readonly int OPEN_LEVEL_CARD_REGIST = 15;
    public static readonly int OPEN_LEVEL_RUNE = 30;
    public static readonly int OPEN_LEVEL_DRAW_STONE = 20;

    public static readonly int OPEN_LEVEL_CARD_STRENGTHEN = 20;
    public static readonly int OPEN_LEVEL_CARD_UNSTRENGTHEN = 20;

    public static readonly int OPEN_LEVEL_CARD_TUPO = 25;
}
