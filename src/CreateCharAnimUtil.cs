/*
 * Fades two labels describing a job type in and out, after filling their text from StringResource
 * according to the type string. Show and hide each stop both named coroutines first, so only one
 * fade drives labelAlpha at a time.
 */
using UnityEngine;
using System.Collections;

public class CreateCharAnimUtil : MonoBehaviour 
{

    public UILabel typeInfoLabel;

    public string type;

    public UILabel typeLabel;

	void HideTypeLabel()
	{
		StopCoroutine (func_Show2);
		StopCoroutine (func_Hide2);
		StartCoroutine (func_Hide2);
	}
	IEnumerator Hide2()
	{
		while (labelAlpha > 0)
		{
			labelAlpha -= 0.1f;
			yield return wfs;
		}
		// Stepping by 0.1 can pass zero, so the value is pinned to the exact end.
		labelAlpha = 0;
	}
	
	IEnumerator Show2()
	{
		// "dod" and "gen" pick their own texts; any other value, null included, falls back to the
		// str texts.
		if (type == "dod")
		{
			typeInfoLabel.text = StringResource.typeInfo_dod;
			typeLabel.text = StringResource.LABEL_JOB_TYPE_DEX;
		}
		else if (type == "gen")
		{
			typeInfoLabel.text = StringResource.typeInfo_gen;
			typeLabel.text =StringResource.LABEL_JOB_TYPE_INT;
		}
		else
		{
			typeInfoLabel.text = StringResource.typeInfo_str;
			typeLabel.text = StringResource.LABEL_JOB_TYPE_STR;
		}
		// Ten steps of 0.1, each at least 0.01 s apart, bring the labels from hidden to fully
		// visible.
		while (labelAlpha < 1)
		{
			labelAlpha += 0.1f;
			yield return wfs;
		}
		labelAlpha = 1;
	}

	void ShowTypeLabel()
	{
		StopCoroutine (func_Show2);
		StopCoroutine (func_Hide2);
		StartCoroutine (func_Show2);
	}

	static WaitForSeconds wfs = new WaitForSeconds(0.01f);
	const string func_Show2 = "Show2";
	const string func_Hide2 = "Hide2";
	float _labelAlpha = 1;
	float labelAlpha
	{
		get{return _labelAlpha;}
		set
		{
			_labelAlpha = value;
			typeInfoLabel.alpha = value;
			typeLabel.alpha = value;
		}
	}
}
