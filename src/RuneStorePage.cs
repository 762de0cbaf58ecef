/*
 * Runs the rune draw screen, which has five shops; only the player's current shop type is shown in
 * colour and can be drawn from. Awake caches widgets by child name and gives each shop object
 * press and release handlers that enlarge the active shop. DrawRune checks the price for the
 * current shop type and free bag space, then sends CMRuneDraw. OnDrawOver shows the drawn rune or
 * rune fragment, plays the appear animation followed by a shake, and takes the next shop type and
 * the money from the reply. updataShopKuang and setMono keep the frames, greyscale textures,
 * monoArray and currShopIndex in step.
 */
using UnityEngine;
using GameNetwork;
using Data;

public class RuneStorePage : Page
{
    private UILabel nameLabel;
    private UISprite runeIconSprite;
    private UISprite runeFrameSprite;
    private Transform centerRuneTrans;
    private Animation centerRuneAnim;
    private GameObject runeBk;
    private UILabel drawInstruLabel;

    /// <summary>
    /// Index of the shop that setMono last set to colour; DrawRune and OnPressed act only on that
    /// shop.
    /// </summary>
    private int currShopIndex;

    // 商店框和背景
    private UISprite[] shopFrames = new UISprite[5];
    private UITexture[] shopTexes = new UITexture[5];

    // 抽取到结束后的抖动效果
    private Animation shakeAnim;
    private const string shakeAnimName = "drawRuneAppearShake";

    /// <summary>
    /// True for each shop shown in greyscale; OnPressed skips those.
    /// </summary>
    private bool[] monoArray = new bool[5];

    void Awake()
    {
        leftFunc = "ToRunePage";
        title = "chouqufuwen";
        Transform[] srt = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform s in srt)
        {
            if ("runeFrameSprite" == s.name)
            {
                runeFrameSprite = s.GetComponent<UISprite>();
            }
            else if ("shopFrame0" == s.name)
            {
                shopFrames[0] = s.GetComponent<UISprite>();
            }
            else if ("shopFrame1" == s.name)
            {
                shopFrames[1] = s.GetComponent<UISprite>();
            }
            else if ("shopFrame2" == s.name)
            {
                shopFrames[2] = s.GetComponent<UISprite>();
            }
            else if ("shopFrame3" == s.name)
            {
                shopFrames[3] = s.GetComponent<UISprite>();
            }
            else if ("shopFrame4" == s.name)
            {
                shopFrames[4] = s.GetComponent<UISprite>();
            }
            else if ("shopTex0" == s.name)
            {
                shopTexes[0] = s.GetComponent<UITexture>();
            }
            else if ("shopTex1" == s.name)
            {
                shopTexes[1] = s.GetComponent<UITexture>();
            }
            else if ("shopTex2" == s.name)
            {
                shopTexes[2] = s.GetComponent<UITexture>();
            }
            else if ("shopTex3" == s.name)
            {
                shopTexes[3] = s.GetComponent<UITexture>();
            }
            else if ("shopTex4" == s.name)
            {
                shopTexes[4] = s.GetComponent<UITexture>();
            }
            else if ("nameLabel" == s.name)
            {
                nameLabel = s.GetComponent<UILabel>();
            }
            else if ("runeIconSprite" == s.name)
            {
                runeIconSprite = s.GetComponent<UISprite>();
            }
            else if ("runeBk" == s.name)
            {
                runeBk = s.gameObject;
            }
            else if ("centerRune" == s.name)
            {
                centerRuneTrans = s;
                // Resets the centre rune to y 60, z -160 and unit scale, keeping its x, before the
                // appear animation uses it.
                centerRuneTrans.localPosition = new Vector3(centerRuneTrans.localPosition.x, 60, -160);
                centerRuneTrans.localScale = Vector3.one;
                centerRuneAnim = s.gameObject.GetComponent<Animation>();
            }
            else if ("drawInstruLabel" == s.name)
            {
                drawInstruLabel = s.GetComponent<UILabel>();
            }
            else if (shakeAnimName == s.name)
            {
                shakeAnim = s.GetComponent<Animation>();
            }
            else if ("shop0" == s.name ||
                     "shop1" == s.name ||
                     "shop2" == s.name ||
                     "shop3" == s.name ||
                     "shop4" == s.name)
            {
                // Every shop gets the handlers, so the limit to the active shop is applied inside
                // OnPressed and DrawRune.
                AddScaleMsg(s.gameObject);
            }
        }        
    }

    public override float ShowPageInfo()
    {
        // Clears the last draw result and hides the centre rune until the next draw.
        nameLabel.text = string.Empty;
        NGUITools.SetActive(runeIconSprite.gameObject, false);
        updataShopKuang();
        NGUITools.SetActive(centerRuneTrans.gameObject, false);
        NGUITools.SetActive(runeBk, false);

        drawInstruLabel.SendMessage(LSString.StartEffect);
        return 0;
    }

    public void updataShopKuang()
    {
        // All shops turn greyscale, then the current one is restored to colour, which also updates
        // currShopIndex.
        for (int i = 0; i < 5; i++)
        {
            setMono(i, true);
        }
        int curShop = GameManager.instance.playerManager.playerData.curRuneShopType;
        setMono(curShop, false);
    }

    void DrawRune(GameObject go)
    {
        Log_QL.Debug("CMRuneDraw send");
        // Only a press on the shop named for currShopIndex goes on to draw; with currShopIndex 2,
        // only shop2 does.
        if (go.name != "shop" + currShopIndex)
        {
            return;
        }
        int moneyEx = 0;
        int shopType = GameManager.instance.playerManager.playerData.curRuneShopType;
        // Local price for each shop type: 500, 1000, 2300, 6200 and 19400 for types 0 to 4; any
        // other type costs 0 here.
        switch (shopType)
        {
            case 0:
                moneyEx = 500;
                break;
            case 1:
                moneyEx = 1000;
                break;
            case 2:
                moneyEx = 2300;
                break;
            case 3:
                moneyEx = 6200;
                break;
            case 4:
                moneyEx = 19400;
                break;
            default:break;
        }
        if (GameManager.instance.playerManager.money < moneyEx)
        {
            LSShowRechargeDialog(StringResource.MSG_MALL_MONEY_NOT_ENOUGH, "ToMallPage");
            return;
        }
        // runeCount is used as the bag's capacity: with a capacity of 50 and 50 runes held, the
        // draw is refused.
        if (GameManager.instance.playerManager.playerData.runeCount <= GameManager.instance.runeManager.GetRuneCount())
        {
            Log_QL.Debug("nomoney " + GameManager.instance.playerManager.playerData.runeCount + ", " + GameManager.instance.runeManager.GetRuneCount());
            FeedBack(StringResource.TEXT_RUNE_BAG_IS_FULL);
            return;
        }
        GameNetwork.Server.instance.Send(new CMRuneDraw() { shopType = shopType }, new EventReceiver(gameObject, "OnDrawOver"));
    }

    void OnDrawOver(EventReceiver r)
    {
        if (!base.CheckMessage<SMRuneDraw>(r))
        {
            return;
        }
        if (!(r.message is SMRuneDraw))
        {
            return;
        }
        Log_QL.Warn("draw over");
        SMRuneDraw item = r.message as SMRuneDraw;
        
        if (item.errCode != 0)
        {
            Log_QL.Warn("SMRuneDraw response error. " + item.errCode);
            return;
        }
        // The result widgets are shown before the item type is known; the rune branch then sets
        // the frame sprite, while the fragment branch hides the frame.
        NGUITools.SetActive(runeBk, true);
        NGUITools.SetActive(centerRuneTrans.gameObject, true);
        GameNetwork.Data.RuneInfo runeInfo = item.item.GetItem<GameNetwork.Data.RuneInfo>();
        NGUITools.SetActive(runeIconSprite.gameObject, true);
        NGUITools.SetActive(runeFrameSprite.gameObject, true);
        if (runeInfo != null)
        {
            RuneData runeData = GameManager.instance.runeManager.InitRuneData(runeInfo);
            if (runeData != null)
            {
                // add runedata to the manager
                GameManager.instance.runeManager.AddRune(runeData);
            }

            RuneTmp runeTmp = DAO.RuneTable.GetRuneTmp(runeInfo.runeId);
            if (runeTmp != null)
            {
                runeIconSprite.spriteName = runeTmp.img;
                NGUITools.SetActive(runeFrameSprite.gameObject, true);
                runeFrameSprite.spriteName = runeTmp.getQualityKuang(1);
                nameLabel.text = runeTmp.name;
            }
        }
        else
        {
            RuneFragmentInfo fragInfo = item.item.GetItem<RuneFragmentInfo>();
            if (fragInfo != null)
            {
                // A fragment only raises the local fragment count by one; no rune is added.
                GameManager.instance.playerManager.playerData.runeFragmentCount++;
                NGUITools.SetActive(runeFrameSprite.gameObject, false);
                runeIconSprite.spriteName = "Icon_Runefrag";
                nameLabel.text = StringResource.RUNEFRAG;
            }
            else
            {
                Log_QL.Warn("FragmentInfo is null");
            }
        }

        string animName = "drawRuneAppear";
        float speed = 1.8f;
        centerRuneAnim[animName].speed = speed;
        centerRuneAnim.Play(animName);

        // Shake starts when the sped-up clip ends: a clip 0.9 seconds long played at speed 1.8
        // gives a 0.5-second delay.
        Invoke("Shake", centerRuneAnim[animName].length / speed);

        // The reply sets the next shop type and the money, so refreshing the frames afterwards
        // moves the colour to the new shop.
        GameManager.instance.playerManager.playerData.curRuneShopType = item.shopType;
        GameManager.instance.playerManager.money = item.money;
        GameManager.instance.playerManager.OnChanged();

        GlobalInfo.UpdateHeroesInfo();

        updataShopKuang();
    }

    void Shake()
    {
        shakeAnim.Play(shakeAnimName);
    }

    private void setMono(int index, bool mono)
    {
        // Only an index of 5 or more is rejected here.
        if (index >= shopTexes.Length)
        {
            Log_QL.Warn("Rune shop index is invalid. index=" + index);
            return;
        }
        // Greyscale shops all use frame 0. Coloured shops use their own index, except index 4,
        // which uses frame 5.
        if (mono)
        {
            shopTexes[index].material.SetFloat("_Mono", 1.0f);
            shopFrames[index].spriteName = "materialFrame_" + 0;
        }
        else
        {
            shopTexes[index].material.SetFloat("_Mono", 0.0f);
            if (index == 4)
            {
                shopFrames[index].spriteName = "materialFrame_" + 5;
            }
            else
            {
                shopFrames[index].spriteName = "materialFrame_" + index;
            }
            currShopIndex = index;
        }
        monoArray[index] = mono;

        NGUITools.SetActive(shopTexes[index].gameObject, false);
        NGUITools.SetActive(shopTexes[index].gameObject, true);
    }

    void AddScaleMsg(GameObject go)
    {
        UIButtonMessage btnFunc = go.AddComponent<UIButtonMessage>();
        btnFunc.target = gameObject;
        btnFunc.functionName = "OnPressed";
        btnFunc.trigger = UIButtonMessage.Trigger.OnPress;

        btnFunc = go.AddComponent<UIButtonMessage>();
        btnFunc.target = gameObject;
        btnFunc.functionName = "OnReleased";
        btnFunc.trigger = UIButtonMessage.Trigger.OnRelease;
    }

    void OnPressed(GameObject go)
    {
        // Reads the fifth character of the name, so shop3 gives 3; names must follow the shopN
        // pattern with N from 0 to 4.
        int index = int.Parse(go.name.Substring(4, 1));
        if (monoArray[index])
        {
            return;
        }
        go.GetComponent<Transform>().localScale = new Vector3(1.2f, 1.2f, 1f);
    }

    void OnReleased(GameObject go)
    {
        // Release always restores the scale, including on greyscale shops that were never
        // enlarged.
        go.GetComponent<Transform>().localScale = Vector3.one;
    }
}
