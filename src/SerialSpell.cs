/*
 * Spawns count copies of singleSpell as children, one every timeInterval, spaced evenly around the
 * origin in a row or a column. The whole group is destroyed after (count+1)*timeInterval. In a
 * column, upward sets the spawn direction, and copies carrying SceneSpell are scaled
 * progressively.
 */
using UnityEngine;
using System.Collections;

public class SerialSpell : MonoBehaviour 
{
    public GameObject singleSpell;
	public enum SerialDir
	{
		Horizontally,Vertically
	}
	public int count = 3;
	public SerialDir dir = SerialDir.Vertically;
	public int distInterval = 100;
	public float timeInterval = 0.05f;
	public float sizeFrom = 1f;
	public float sizeTo = 1f;
	
	void StartEffect(bool upward){
		StartCoroutine("StartEffect2",upward);
		// With the defaults (3 copies, 0.05 s), the last copy appears at 0.1 s and the group is
		// destroyed at 0.2 s.
		Destroy(gameObject,(count+1)*timeInterval);
	}
	
	IEnumerator StartEffect2(bool upward)
	{
		WaitForSeconds wfs = new WaitForSeconds(timeInterval);
		if(dir == SerialDir.Horizontally)
		{
			float leftMostX;
			// Centring example: count 4 with spacing 100 gives -150, -50, 50, 150; count 3 gives
			// -100, 0, 100.
			if(count%2==0)
			{
				leftMostX = -distInterval*0.5f-(count/2-1)*distInterval;
			}
			else
			{
				leftMostX = -distInterval*((count-1)/2);
			}
			for(int i = 0;i<count;++i)
			{
				GameObject clone = NGUITools.AddChild(gameObject,singleSpell);
				Transform cloneTrans = clone.GetComponent<Transform>();
				cloneTrans.localPosition = new Vector3(leftMostX + i*distInterval,0,0);
				yield return wfs;
			}
		}
		else
		{
			float startPosY = 0;
			if(count%2==0)
			{
				if(upward)
				{
					startPosY = -distInterval*0.5f-(count/2-1)*distInterval;
				}
				else
				{
					startPosY = +distInterval*0.5f+(count/2-1)*distInterval;
				}
			}
			else if(upward)
			{
				startPosY = -distInterval*((count-1)/2);
			}
			else
			{
				startPosY = +distInterval*((count-1)/2);
			}
			for(int i = 0;i<count;++i)
			{
				GameObject clone = NGUITools.AddChild(gameObject,singleSpell);
				Transform cloneTrans = clone.GetComponent<Transform>();
				if(upward)
				{
					cloneTrans.localPosition =  new Vector3(0,startPosY + i*distInterval,0);
				}
				else
				{
					cloneTrans.localPosition = new Vector3(0,startPosY - i*distInterval,0);
				}			

				//scale
				SceneSpell spell = clone.GetComponent<SceneSpell>();
				if(spell != null)
				{
					Transform spellTrans = clone.GetComponent<Transform>();
					float size = spellTrans.localScale.x;
					// The factor reaches sizeTo on the last copy, while the first gets sizeFrom
					// plus one count-th of the difference.
					spellTrans.localScale = new Vector3 (size, size, 1)
						* Mathf.Lerp (sizeFrom, sizeTo, (1F + i) / count);
				}

				yield return wfs;
			}
		}
	}
}
