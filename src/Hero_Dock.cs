/*
 * Displays one hero card. Setting heroInfo, fragmentInfo or cardData loads the card's big image,
 * picks a frame sprite by quality, shows a glow background for quality 4 to 6, adds effect
 * children for quality 6 and sets a job icon. The dock prefab and the two effect prefabs are
 * loaded once and shared by every instance. Each instance creates its own effect children at most
 * once and after that only toggles them. Float and Float2 build a looping bob clip at run time.
 * While the card is enabled, a coroutine sweeps a shader line position across the image every five
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Hero_Dock : MonoBehaviour{

	/// <summary>
	/// Loaded on first use and cached. A failed load leaves the cache null, so it is tried again on
	/// the next call.
	/// </summary>
	public static GameObject prefab{ get
		{
			if(prefab2==null)
				prefab2=Resources.Load(lsTemplate+"hero_dock") as GameObject;
			return prefab2;
		}
	}
	public UITexture fullImg;
	public UITexture fullImg_shadow;
	public UISprite dock;
	
	public UISprite type;
	
	public UnityEngine.GameObject fragmentFlag;//碎片背景标志
	
	public UnityEngine.Transform magnifierTrans;//挂载背景的父物体
	public UISprite dock_Bk=null;
	
	private static GameObject prefab2;
	private Animation anim;
	
	private static GameObject effect_sPlusBkPrefab;    //S+品质的背景
	private static GameObject effect_sPlusFkPrefab;		//S+品质的特效
	private GameObject tempEffect_Bk;
	private GameObject tempEffect_Fk;
	private bool isSPlusCard;
	
	/// <summary>
	/// _cardData is the last non-null card assigned. _heroInfo holds either the caller's HeroInfo
	/// or one built from that card.
	/// </summary>
	private HeroInfo _heroInfo;
	private Data.CardData _cardData;
	private static string floatAnim="float";
	private static float floatCycle=1;
	private static string lsTemplate="lsTemplate/";
	
	void Awake(){
		// Checking one field guards both loads, so both effect prefabs are loaded together by the
		// first instance to wake.
		if(effect_sPlusFkPrefab==null){
			effect_sPlusBkPrefab=Resources.Load(lsTemplate+"effect_sPlusBk") as GameObject;
			effect_sPlusFkPrefab=Resources.Load(lsTemplate+"effect_sPlusFk") as GameObject;
		}
		anim=GetComponent<Animation>();
		// An Animation is added when missing, because Float, Float2 and isFloating all use it.
		if(!anim)
			anim=gameObject.AddComponent<Animation>();
	}
	
	public void HideDockEffect(){
		// A card must be set first, since this reads cardData.quality.
		if(cardData.quality>=4){
			NGUITools.SetActive(dock_Bk.gameObject,false);
		}
		
		// The cardData setter creates both effect children in the same branch, so the background
		// effect stands for the pair.
		if(tempEffect_Bk){
			NGUITools.SetActive(tempEffect_Bk,false);
			NGUITools.SetActive(tempEffect_Fk,false);
		}
	}
	
	public void ShowDockEffect(){
		#region 
		if(cardData.quality>=4){
			NGUITools.SetActive(dock_Bk.gameObject,true);
		}
		
		// Effects are re-enabled and restarted only for quality 6 cards whose effect children
		// already exist.
		if(cardData.quality==6){
			if(tempEffect_Bk){
				NGUITools.SetActive(tempEffect_Bk,true);
				tempEffect_Bk.SendMessage(LSString.StartEffect);
				NGUITools.SetActive(tempEffect_Fk,true);
				tempEffect_Fk.SendMessage(LSString.StartEffect);
			}
		}
		#endregion
	}
	
	/// <summary>
	/// The card is handed to cardData, which builds a fresh HeroInfo. _heroInfo is then overwritten
	/// with the given value, so the caller's object is kept. Null clears _heroInfo and leaves the
	/// display as it is.
	/// </summary>
	public HeroInfo heroInfo{
		set{
			if(value==null){
				cardData=null;
			}else
				cardData=value.cardData;
			isFragment=false;
			
			_heroInfo=value;
		}
		get{return _heroInfo;}
	}
	
	/// <summary>
	/// The fragment's card is shown and the fragment flag turned on. heroInfo then holds a HeroInfo
	/// built from that card.
	/// </summary>
	public CardFragmentInfo fragmentInfo{
		set{
			if(value==null){
				cardData=null;
			}else
				cardData=value.cardData;
			isFragment=true;
		}
	}
	
	public bool isFragment{
		set{
			fragmentFlag.SetActive(value);
		}
	}
	
	public Data.CardData cardData{
		set{
			#region 
			// Null leaves both the stored card and the display unchanged.
			if(value==null){
				return;
			}
			
			_cardData=value;
			_heroInfo=new HeroInfo(_cardData);
			
			Texture2D temp= Resources.Load(GlobalInfo.cardsPath + value.bigImg) as Texture2D;
			// If the image is missing, the setter stops after storing the card, so the frame,
			// effects, background and job icon keep their previous state.
			if(!temp)
			{
				Log_QL.Warn(value.bigImg+" +card not found");
				return;
			}
			fullImg.mainTexture=temp;
			SetDockSprite(value.quality);
			
			#region 卡片等级为6时，显示特效背景和特效

			// For quality 6, both effect children are created once under magnifierTrans at the
			// lsHero offsets, and later quality 6 cards only re-enable them. Other qualities hide
			// any that exist.
			if(value.quality==6){
				isSPlusCard=true;
				if(tempEffect_Bk==null)
				{
					tempEffect_Bk=NGUITools.AddChild(magnifierTrans.gameObject,effect_sPlusBkPrefab);
					var effectTrans=tempEffect_Bk.GetComponent<Transform>();
					effectTrans.localPosition=lsHero.effectBkPos;
				}
				
				if(tempEffect_Fk==null)
				{
					tempEffect_Fk=NGUITools.AddChild(magnifierTrans.gameObject,effect_sPlusFkPrefab);
					var effectTrans=tempEffect_Fk.GetComponent<Transform>();
					effectTrans.localPosition=lsHero.dockEffectFkPos;
				}
				
				NGUITools.SetActive(tempEffect_Bk,true);
				NGUITools.SetActive(tempEffect_Fk,true);
			}else{
				isSPlusCard=false;
				if(tempEffect_Bk!=null){
					NGUITools.SetActive(tempEffect_Bk,false);
					NGUITools.SetActive(tempEffect_Fk,false);
				}
			}
			#endregion

			#region 星级背景
			// Quality 4 uses background A, 5 uses S and 6 uses S+. An LSAlphaTween is attached
			// only once and is told to start its effect.
			if(value.quality>=4){
				NGUITools.SetActive(dock_Bk.gameObject,true);//首先显示自身
				string prefix="gloriousBk_";
				if(value.quality==4){
					dock_Bk.spriteName=prefix+"A";
				}else if(value.quality==5){
					dock_Bk.spriteName=prefix+"S";
				}else if(value.quality==6){
					dock_Bk.spriteName=prefix+"S+";
					isSPlusCard=true;
				}
				dock_Bk.MakePixelPerfect();
				NGUITools.SetActive(dock_Bk.gameObject,true);
				if(dock_Bk.gameObject.GetComponent<LSAlphaTween>()==null)
					dock_Bk.gameObject.AddComponent<LSAlphaTween>();
				dock_Bk.SendMessage(LSString.StartEffect,SendMessageOptions.DontRequireReceiver);
			}else{
				NGUITools.SetActive(dock_Bk.gameObject,false);
			}
			#endregion
			
			#region 下边框兵种图标
			// Jobs 0 and 1 have their own icons. Any other value, negatives included, falls back
			// to job_int.
			if(value.job==0){
				type.spriteName="job_str";
			}else if(value.job==1){
				type.spriteName="job_dod";
			}else{
				type.spriteName="job_int";
			}
			type.MakePixelPerfect();
			#endregion
			#endregion
		}
		get{
			return _cardData;
		}
	}
	
	//设置卡牌边框的sprite
	public void SetDockSprite(int quality){
		// Quality 3 looks up dock_3. If the atlas lacks that sprite, the frame is hidden instead
		// of keeping its old sprite.
		string spriteName="dock_"+quality.ToString();
		if(dock.atlas.GetSprite(spriteName)==null)
		{
			dock.enabled=false;
		}else{
		dock.enabled = true;
		dock.spriteName = spriteName;
        dock.MakePixelPerfect();
		}
		
	}
	
	public float magnifier{
		set{
			// X and Y take the value, and Z stays at 1.
			magnifierTrans.localScale=new Vector3(value,value,1);
		}
	}
	#region float

	/// <summary>
	/// Builds a one-second looping clip in which Y goes from 0 down to -10 at half a cycle and
	/// back, while X and Z hold their current values. The dock therefore bobs around Y 0 wherever
	/// it stood before.
	/// </summary>
	public void Float(){
		var trans=gameObject.GetComponent<Transform>();
		Keyframe [] keysY=new Keyframe[3];
		keysY[0]=new Keyframe(0,0);
		keysY[1]=new Keyframe(floatCycle/2,-10);
		keysY[2]=new Keyframe(floatCycle,0);
		var curveY=new AnimationCurve(keysY);
		
		Keyframe [] keysX=new Keyframe[2];
		keysX[0]=new Keyframe(0,trans.localPosition.x);
		keysX[1]=new Keyframe(floatCycle,trans.localPosition.x);
		var curveX=new AnimationCurve(keysX); 
		
		Keyframe [] keysZ=new Keyframe[2];
		keysZ[0]=new Keyframe(0,trans.localPosition.z);
		keysZ[1]=new Keyframe(floatCycle,trans.localPosition.z);
		var curveZ=new AnimationCurve(keysZ); 	
		var floatClip=new AnimationClip();
		floatClip.legacy=true;
		var transformType=typeof(Transform);
		floatClip.SetCurve("",transformType,LSString.LocalPositionX,curveX);
		floatClip.SetCurve("",transformType,LSString.LocalPositionY,curveY);
		floatClip.SetCurve("",transformType,LSString.LocalPositionZ,curveZ);
		anim.AddClip(floatClip,floatAnim);
		anim[floatAnim].wrapMode=WrapMode.Loop;
		anim.Play(floatAnim);
	}
	
	/// <summary>
	/// True while the float clip is playing, whichever of Float or Float2 built it.
	/// </summary>
	public bool isFloating{
		get{
			return anim.IsPlaying(floatAnim);
		}
	}
	
	/// <summary>
	/// Unlike Float, Y dips 10 below the current height and X is pinned at 5.5. The clip also
	/// crossfades in over one second instead of starting at once.
	/// </summary>
	public void Float2(){
		var trans=gameObject.GetComponent<Transform>();
		Keyframe [] keysY=new Keyframe[3];
		keysY[0]=new Keyframe(0,trans.localPosition.y);
		keysY[1]=new Keyframe(floatCycle/2,-10+trans.localPosition.y);
		keysY[2]=new Keyframe(floatCycle,trans.localPosition.y);
		var curveY=new AnimationCurve(keysY);

		Keyframe [] keysX=new Keyframe[2];
		keysX[0]=new Keyframe(0,5.5f);
		keysX[1]=new Keyframe(floatCycle,5.5f);
		var curveX=new AnimationCurve(keysX); 
		
		Keyframe [] keysZ=new Keyframe[2];
		keysZ[0]=new Keyframe(0,trans.localPosition.z);
		keysZ[1]=new Keyframe(floatCycle,trans.localPosition.z);
		var curveZ=new AnimationCurve(keysZ); 
		var floatClip=new AnimationClip();
		floatClip.legacy=true;
		var transformType=typeof(Transform);
		floatClip.SetCurve("",transformType,LSString.LocalPositionX,curveX);
		floatClip.SetCurve("",transformType,LSString.LocalPositionY,curveY);
		floatClip.SetCurve("",transformType,LSString.LocalPositionZ,curveZ);
		anim.AddClip(floatClip,floatAnim);
		anim[floatAnim].wrapMode=WrapMode.Loop;
		anim.CrossFade(floatAnim,1);
	}
	#endregion
	
	private const string str_LineFilter="LineFilter";
	
	/// <summary>
	/// Resets the sweep line to 0 when the material exists, then starts the coroutine by name so
	/// OnDisable can stop it.
	/// </summary>
	void OnEnable(){
		if(fullImg.drawCall!=null && fullImg.drawCall.dynamicMaterial!=null){
			fullImg.drawCall.dynamicMaterial.SetFloat("_LinePos",0);
		}
		
		StartCoroutine(str_LineFilter);
	}
	
	void OnDisable(){
		StopCoroutine(str_LineFilter);
	}
	
	System.Collections.IEnumerator LineFilter(){
		var wfs=new WaitForSeconds(0.013f);
		while(true){
			// After each five-second wait, _LinePos goes from 0 to 1.28 in 0.04 steps: 33 steps of
			// 0.013 seconds, about 0.43 seconds. The material is checked on every step.
			yield return new WaitForSeconds(5);
			float linearPos=0;
			while(linearPos<=1.3f){
				if(fullImg.drawCall!=null && fullImg.drawCall.dynamicMaterial!=null){
					fullImg.drawCall.dynamicMaterial.SetFloat("_LinePos",linearPos);
				}
				linearPos+=0.04f;
				yield return wfs;
			}
		}
	}
	
}
