/*
 * Draws a five-slot formation from formatPos, where each slot is zero or nonzero. Each dot gets a
 * sprite and is moved up 22 units for zero or down 22 for nonzero. Each of the four lines between
 * neighbouring dots is then picked by comparing the two slots. The offsets are added to the
 * current localPosition, so every assignment moves the icons another 22 units.
 */
using UnityEngine;
using Data;

public class FormatIcons : MonoBehaviour
{
	public UILabel formatNameLabel;
	public UISprite[] dotIcons;
	public UISprite[] lineIcons;
	
	private int[] _formatPos;
	[HideInInspector]
	public int[] formatPos
	{
		get{ return _formatPos;}
		set
		{
			_formatPos = value;
			// formatPos needs at least five entries and dotIcons at least five sprites, otherwise
			// indexing throws.
			for(int i = 0; i < 5; i++){
				if(_formatPos[i] == 0){
					dotIcons[i].spriteName = "Formation_0";
					dotIcons[i].transform.localPosition += new Vector3(0, 22, 0);
				}else{
					dotIcons[i].spriteName = "formation_4";
					dotIcons[i].transform.localPosition += new Vector3(0, -22, 0);
				}
				//设置可能出现的缩放错误
				Transform tran = dotIcons[i].GetComponent<Transform>();
				if(tran.localScale.y < 0){
					tran.localScale = new Vector3(tran.localScale.x, -tran.localScale.y, 1);
				}
			}
			
			for(int i = 1; i < 5; i++){
				int pos = _formatPos[i];
				int prevPos = _formatPos[i-1];
				if(prevPos == pos){
					///平行界线
					lineIcons[i-1].spriteName = "Formation_1";
					lineIcons[i-1].MakePixelPerfect();
					if(prevPos == 0){
						lineIcons[i-1].transform.localPosition += new Vector3(0, 22, 0);
					}else{
						lineIcons[i-1].transform.localPosition += new Vector3(0, -22, 0);
					}
				}
				// Only the equal case moves a line, while rising and falling lines keep their
				// position and only change sprite.
				if(prevPos > pos){
					lineIcons[i-1].spriteName = "Formation_2";
					lineIcons[i-1].MakePixelPerfect();
				}
				if(prevPos < pos){
					lineIcons[i-1].spriteName = "Formation_3";
					lineIcons[i-1].MakePixelPerfect();
				}
			}
		}
	}
}
