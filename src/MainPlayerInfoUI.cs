/*
 * Keeps the player status bar in sync: name, level, energy text and bar, experience bar, and two
 * currency labels. Awake stores this object as the static instance and subscribes to three
 * player-manager notifications. UpdateData and RefreshData redraw everything, and FixedUpdate
 * keeps the energy bar current. The currency handlers go through the purpleCoin and goldenCoin
 * setters, which flash the label and, for money, play a sound on increases.
 */
using UnityEngine;
using GameNetwork;

public class MainPlayerInfoUI : Page {

    public UILabel currHpLabel;
    public UISlider expSlider;
    public UISlider hpSlider;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel goldLabel;
    public UILabel moneyLabel;
    public UILabel zhandouliLabel;
    public UILabel tongshualiLabel;

    public static MainPlayerInfoUI instance;

    /// <summary>
    /// These hold the last values seen by the change setters and are used to detect real changes;
    /// both start at 0.
    /// </summary>
    private int _purpleCoin = 0;
    private int _goldenCoin = 0;
    private AudioSource myAS = null;
    private AudioClip getMoneyClip = null;

    /// <summary>
    /// These write-only properties format a value into their label and skip the write when the
    /// label is unassigned.
    /// </summary>
    private string playerName {
        set {
            if (nameLabel) {
                nameLabel.text = value;
            }
        }
    }

    private int level {
        set {
            if (levelLabel) {
                levelLabel.text = StringResource.LABEL_LEVEL + value.ToString();
            }
        }
    }

    private int gold {
        set {
            if (goldLabel) {
                goldLabel.text = value.ToString(StringResource.FMT_MONEY_FORMAT);
            }
        }
    }

    private int money {
        set {
            if (moneyLabel) {
                moneyLabel.text = value.ToString(StringResource.FMT_MONEY_FORMAT);
            }
        }
    }

    private int zhandouli {
        set {
            if (zhandouliLabel) {
                zhandouliLabel.text = value.ToString();
            }
        }
    }

    private int tongshuali {
        set {
            if (tongshualiLabel) {
                tongshualiLabel.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// For current 35 and max 60, this writes 35 / 60.
    /// </summary>
    private void SetEnergy(int current, int max) {
        currHpLabel.text = string.Format("{0} / {1}", current, max);
    }

    void Awake() {
        instance = this;
        myAS = gameObject.AddComponent<AudioSource>();
        getMoneyClip = Resources.Load("Audio/getMoney") as AudioClip;
        myAS.clip = getMoneyClip;
        myAS.loop = false;
        myAS.playOnAwake = false;
        // Registration is by GameObject and method name, so renaming UpdateData, OnMoneyChanged or
        // OnGoldChanged stops those notifications from arriving.
        GameManager.instance.playerManager.updateReceivers.Add(new MessageReceiver(gameObject, "UpdateData"));
        GameManager.instance.playerManager.moneyChangeReceivers.Add(new MessageReceiver(gameObject, "OnMoneyChanged"));
        GameManager.instance.playerManager.goldChangeReceivers.Add(new MessageReceiver(gameObject, "OnGoldChanged"));
    }

    public void UpdateData() {
        var playerData = GameManager.instance.GetPlayerData();
        

        SetEnergy(playerData.currentEnergy, playerData.maxEnergy);
        playerName = playerData.playerName;
        level = playerData.level;
        gold = GameManager.instance.playerManager.gold;
        money = GameManager.instance.playerManager.money;

        // A zero maximum would mean dividing by zero, so the bar is shown full instead; with 30 of
        // 60, it shows 0.5.
        if (playerData.maxEnergy == 0) {
            hpSlider.sliderValue = 1f;
        } else {
            hpSlider.sliderValue = (float)playerData.currentEnergy / (float)playerData.maxEnergy;
        }

        expSlider.sliderValue = DAO.PlayerLevelTable.GetExpPercent(playerData.level, playerData.exp);
    }

    /// <summary>
    /// The money notification feeds goldenCoin, and the gold notification feeds purpleCoin.
    /// </summary>
    void OnMoneyChanged() {
        goldenCoin = GameManager.instance.playerManager.money;
    }

    void OnGoldChanged() {
        purpleCoin = GameManager.instance.playerManager.gold;
    }

    // 初始化界面
    void Start() {
        RefreshData();
    }

    /// <summary>
    /// The bar is redrawn on each enable as well as in Start.
    /// </summary>
    void OnEnable() {

        RefreshData();
    }

    /// <summary>
    /// Energy is polled every physics step because no energy notification is registered; only the
    /// bar is updated here, not the text.
    /// </summary>
    void FixedUpdate() {
        var playerData = GameManager.instance.GetPlayerData();

        if (playerData.maxEnergy == 0) {
            hpSlider.sliderValue = 1f;
        } else {
            hpSlider.sliderValue = (float)playerData.currentEnergy / (float)playerData.maxEnergy;
        }
    }

    private void RefreshData() {

        var playerData = GameManager.instance.GetPlayerData();


        SetEnergy(playerData.currentEnergy, playerData.maxEnergy);
        playerName = playerData.playerName;
        level = playerData.level;
        gold = GameManager.instance.playerManager.gold;
        money = GameManager.instance.playerManager.money;

        if (playerData.maxEnergy == 0) {
            hpSlider.sliderValue = 1f;
        } else {
            hpSlider.sliderValue = (float)playerData.currentEnergy / (float)playerData.maxEnergy;
        }

        expSlider.sliderValue = DAO.PlayerLevelTable.GetExpPercent(playerData.level, playerData.exp);
    }

    private int purpleCoin {

        set {
            // If gameGUI is null, the setter returns before storing, so _purpleCoin keeps its old
            // value and the next call compares against that.
            if (_purpleCoin != value) {
                if (gameGUI == null) {  // demo的时候会出现空指针
                    return;
                }
                gold = value;
                // 紫币有变化
                gameGUI.FlashLabel(goldLabel);
            }
            _purpleCoin = value;
        }
    }

    private int goldenCoin {

        set {
            if (_goldenCoin != value) {
                if (gameGUI == null) {  // demo的时候会出现空指针
                    return;
                }
                money = value;
                // During battle the label text still changes, but there is no flash and no sound.
                if (!GlobalInfo.inBattle) {
                    gameGUI.FlashLabel(moneyLabel);
                    //金币有变化
                    moneyLabel.SendMessage("PlaySound", SendMessageOptions.DontRequireReceiver);
                    // The sound plays only on increases: going from 100 to 150 plays it, while
                    // going from 150 to 100 only flashes the label.
                    if (value != _goldenCoin && GameGUI.goldenSoundEnabled && value > _goldenCoin) {
                        myAS.Play();
                    }
                }
            }
            _goldenCoin = value;
        }
    }
}
