/*
 * GenerateCombo writes the combo count into comboLabel, then a coroutine sets the Rigidbody rising
 * and fades the label out after 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//数字合成的特效
public class Combo : MonoBehaviour
{
    public  UILabel comboLabel;
    public void GenerateCombo(int combo){
        StartCoroutine(GetCombo(combo));
    }
    IEnumerator GetCombo(int combo){
        comboLabel.text = "combo:  "+combo.ToString();
        var wfs = new WaitForSeconds(0.02f);
        //设置上升速度
        GetComponent<Rigidbody>().velocity = new Vector3(0,0.1f,0);
        yield return new WaitForSeconds(0.3f);
        // Fifty 0.02 steps, about 0.02 seconds apart, take an opaque label to zero; the line after
        // the loop then sets alpha to exactly zero.
        for(int i=0;i<50;++i){
            //随着上升，逐渐透明直到消失
            comboLabel.alpha-=0.02f;
            yield return wfs;
        }
        comboLabel.alpha=0;
    }
}
