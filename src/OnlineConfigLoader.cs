using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Fills the online config (GameMenuUI reads it a frame after adding this) from the config file shipped with
/// the game, Application.dataPath/GameConfig.CONFIG_FILE_NAME. GameConfig.URL_CONFIG names a fixed remote
/// address, which is not asked.
/// </summary>
public class OnlineConfigLoader : MonoBehaviour
{
    public OnlineConfig config;

    void Awake()
    {
        string path = Application.dataPath + "/" + GameConfig.CONFIG_FILE_NAME;
        if (!File.Exists(path))
        {
            Log_QL.Warn("Online config not found. " + path);
            return;
        }
        config = JsonConvert.DeserializeObject<OnlineConfig>(File.ReadAllText(path));
    }
}
