/*
 * Hub page with four buttons leading to sub-pages, each gated by a player level from GameConfig.
 * Awake finds the buttons, a hint object and a new-icon by child name. It also makes sure a file
 * under persistentDataPath holds one bool recording whether the break-through page was entered.
 * ShowPageInfo rotates the buttons in, shows the icon until that flag is set, and plays a sound.
 * HidePageInfo rotates them out in reverse order. The break-through button sets the flag, so the
 * icon stays hidden on later visits.
 */
using UnityEngine;
using System.Collections;

public class StrengthenPage : Page {
	private GameObject drawStoneHint;
	private string _filePath;
	private GameObject newIcon;
	/// <summary>
	/// Slots follow the rotate-in order. Awake fills each slot from the child with the matching
	/// name, and both rotate coroutines dereference all four.
	/// </summary>
	private GameObject[] btns = new GameObject[4];

	private int playerLevel {
		get {
			return GameManager.instance.playerManager.playerData.level;
		}
	}

	void Awake () {
		leftFunc = "ToMainPage";
		title 	 = "qianghua";
		useBkFrame = true;
		
		Transform[] ts = gameObject.GetComponentsInChildren<Transform> ();
		for (int i = 0; i < ts.Length; i++) {
			if (ts[i].name == "OperateFlag") {
				drawStoneHint = ts[i].gameObject;
			} else if ("wujiangtupo" == ts[i].name) {
				btns[3] = ts[i].gameObject;
			} else if ("chouqianghuashi" == ts[i].name) {
				btns[0] = ts[i].gameObject;
				
			} else if ("wujiangqianghua" == ts[i].name) {
				btns[1] = ts[i].gameObject;
				
			} else if ("wujianghuilu" == ts[i].name) {
				btns[2] = ts[i].gameObject;
			} else if ("newIconTuPo" == ts[i].name) {
				newIcon = ts[i].gameObject;
				// The icon starts hidden, and ShowPageInfo decides whether to reveal it.
				NGUITools.SetActive (newIcon, false);
			}
		}
		
		// On first run the file is created holding false, so the breakThroughPageEntered getter
		// has a byte to read.
		if(!System.IO.File.Exists(filePath))
		{
			System.IO.FileStream stream = System.IO.File.Create(filePath);			
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            writer.Write(false);
            // Cleanup.
            writer.Close();
            stream.Close();
		}
		
		
		
	}

	/// <summary>
	/// The path is built on first use and cached in _filePath.
	/// </summary>
	private string filePath {
		get {
			if (string.IsNullOrEmpty(_filePath)) {
				_filePath = Application.persistentDataPath + "/entered.dat";
			}
			return _filePath;	
		}
	}
	
	/// <summary>
	/// The flag persists across sessions: get reads the single bool from the start of the file, and
	/// set overwrites it in place.
	/// </summary>
	private bool breakThroughPageEntered {
		get {
			System.IO.FileStream stream = System.IO.File.OpenRead(filePath);
			System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

            bool entered = reader.ReadBoolean();
			reader.Close();
            stream.Close();
			return entered;	
		}
		set {
			System.IO.FileStream stream = System.IO.File.OpenWrite(filePath);
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            writer.Write(value);
			writer.Close();
            stream.Close();
		}
	}

	public override float ShowPageInfo () {
		StartCoroutine ("RotateInBtns");
		// The draw-stone hint follows GameManager.drawStone each time the page is shown.
		drawStoneHint.SetActive (GameManager.instance.drawStone);
		
		// The icon is touched only once the guide has reached the break-through step and the
		// player level opens break-through. Otherwise it keeps the hidden state set in Awake.
		if (NEWER.guideStep >= NEWER.LEVEL25_BREAKTHROUGH && playerLevel >= GameConfig.OPEN_LEVEL_CARD_TUPO) {
			if (!breakThroughPageEntered) {
				NGUITools.SetActive (newIcon, true);}
			else {NGUITools.SetActive (newIcon, false);}
		}
		
		// A new AudioSource is added on each show and plays the page sound once.
		AudioSource aS = gameObject.AddComponent<AudioSource> ();
		aS.playOnAwake = false;
		aS.loop = false;
		
		AudioClip clip 	 = Resources.Load (LSString.audioPath + "strPage") as AudioClip;
		aS.clip = clip;
		aS.Play ();
		
		return base.ShowPageInfo ();
	}

	private IEnumerator RotateInBtns () {
		// 0.001 s is shorter than a frame, so the buttons start rotating roughly one per frame.
		WaitForSeconds wfs = new WaitForSeconds (0.001f);
		for (int i = 0; i < 4; i++) {
			if (!btns[i].activeSelf) {
				NGUITools.SetActive (btns[i], true);
			}
			btns [i].SendMessage ("RotateIn");
			yield return wfs;
		}
	}

	public override float HidePageInfo () {
		base.HidePageInfo ();

		StartCoroutine ("RotateOutBtns");

		// The caller gets a fixed 0.6 s. The four rotate-outs start 0.1 s apart, so the last one
		// begins at 0.3 s.
		return 0.6f;
	}
	
	private IEnumerator RotateOutBtns () {
		WaitForSeconds wfs = new WaitForSeconds(0.1f);
		for (int i = 3; i >= 0; i--) {
			btns[i].SendMessage ("RotateOut");
			yield return wfs;
		}
	}
	
	/// <summary>
	/// Each button handler shows a bubble with the opening level when the player is below it, and
	/// otherwise asks GameGUI to switch to that page.
	/// </summary>
	void OnStrengthenStoneBtn () {
		if (playerLevel < GameConfig.OPEN_LEVEL_DRAW_STONE) {
			BubbleDialog.instance.ShowBubble (string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.OPEN_LEVEL_DRAW_STONE));
			return;
		}
		
		GameGUI.instance.SendMessage("ToStrengthenStonePage");
	}
	
	void OnHeroStengthenBtn () {
		if (playerLevel < GameConfig.OPEN_LEVEL_CARD_STRENGTHEN) {
			BubbleDialog.instance.ShowBubble (string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.OPEN_LEVEL_CARD_STRENGTHEN));
			return;
		}
		
		GameGUI.instance.SendMessage ("ToStrengthenListPage");
	}
	
	void OnHeroMeltedBtn () {
		if (playerLevel < GameConfig.OPEN_LEVEL_CARD_UNSTRENGTHEN) {
			BubbleDialog.instance.ShowBubble (string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.OPEN_LEVEL_CARD_UNSTRENGTHEN));
			return;
		}

		GameGUI.instance.SendMessage ("ToMeltedPage");
	}
	
	void OnHeroBreakThroughBtn () {
		if (playerLevel < GameConfig.OPEN_LEVEL_CARD_TUPO) {
			BubbleDialog.instance.ShowBubble (string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.OPEN_LEVEL_CARD_TUPO));
			return;
		}
		
		// Sets the persisted flag once the guide condition holds, so the next ShowPageInfo hides
		// the new icon.
		if (NEWER.guideStep >= NEWER.LEVEL25_BREAKTHROUGH && playerLevel >= GameConfig.OPEN_LEVEL_CARD_TUPO) {
			if (!breakThroughPageEntered) {
				breakThroughPageEntered = true;
			}
		}
		
		GameGUI.instance.SendMessage ("ToHeroBreakThroughSelectPage");
	}
}
