/*
 * Flashes imageToAffect in colorsToUse[index] and returns it to colorsToUse[0] 0.25 s after the
 * latest call, because the cancel restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialBehaviours : MonoBehaviour {

    public Image imageToAffect;
    public Color[] colorsToUse;

    public void SetColor(int index){
        CancelInvoke();
        if(index < colorsToUse.Length){
            imageToAffect.color = colorsToUse[index];
        }
        Invoke("timeout",0.25f);
    }

    void timeout(){
            imageToAffect.color = colorsToUse[0];
    }

}
