/*
 * Settings panel for sound volume and an animation-off toggle, stored as a float followed by a
 * bool in the file at LSString.setPath. Init must run before stored values apply. It writes the
 * defaults 1.0 and false if the file is missing, and otherwise loads the values into the slider,
 * the toggle and FightingPage.animShutDown. The values are written back on close, and on destroy
 * only after Init.
 */
using UnityEngine;

public class SystemSettingPanel : MonoBehaviour {
	private UISlider soundSlider;
	private UIToggle animOffChecker;
	private float _volume = 1f;
	private bool inited = false;
	
	void Awake () {
		Transform[] ts = gameObject.GetComponentsInChildren<Transform> ();
		for (int i = 0; i < ts.Length; i++) {
			if ("soundSlider" == ts[i].name) {
				soundSlider = ts[i].GetComponent<UISlider> ();
				
			} else if ("animOffChecker" == ts[i].name) {
				animOffChecker = ts[i].GetComponent<UIToggle> ();
			}
		}
	}
	
	public void Init () {
		inited = true;
		if (!System.IO.File.Exists (LSString.setPath)) {
			System.IO.Stream stream = System.IO.File.Create (LSString.setPath);
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter (stream);
            writer.Write (1f);
			writer.Write (false);

			animOffChecker.isChecked = false;
			FightingPage.animShutDown = false;
			
			writer.Close ();
			stream.Close ();
			_volume = 1f;
		} else {
			System.IO.Stream stream = System.IO.File.OpenRead (LSString.setPath);
			System.IO.BinaryReader reader = new System.IO.BinaryReader (stream);
            // Read order must match the write order in OnHidingPage: the float first, then the
            // bool.
            _volume = reader.ReadSingle ();
			
			soundSlider.sliderValue = _volume;
			
			animOffChecker.isChecked = reader.ReadBoolean ();
			FightingPage.animShutDown = animOffChecker.isChecked;
			
			stream.Close ();
			reader.Close ();
		}
	}
	
	void OnSliderChange (float value) {
		// The volume is taken from the slider itself rather than the callback argument.
		AudioListener.volume = soundSlider.sliderValue;
	}
	
	float volume {
		get {return _volume;}
		set {
			_volume = value;
		}
	}
	
	void OnHidingPage () {
		// File.Create truncates an existing file, so each save replaces both stored values.
		System.IO.Stream stream = System.IO.File.Create (LSString.setPath);
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter (stream);
        writer.Write (soundSlider.sliderValue);
		writer.Write (animOffChecker.isChecked);
		
		writer.Close ();
		stream.Close ();
	}
	
	void OnDestroy () {
		// The inited guard stops a panel destroyed before Init from writing its current control
		// values over the stored settings.
		if (inited) OnHidingPage ();
	}
	
	void OnAnimActivate (bool activated) {
		// The toggle state passes straight through, so checked means fight animations are shut
		// off.
		FightingPage.animShutDown = activated;
		Log_QL.Debug ("animShutDown" + FightingPage.animShutDown);
	}
	
	
	void OnCloseBtn () {
		OnHidingPage ();
		NGUITools.SetActive (gameObject, false);
	}
}
