/*
 * Counts frames and, each time a full second of frame time has built up, stores the count as an
 * "FPS: n" label. The label goes to the displyRef texts when any are assigned; otherwise it is
 * drawn through OnGUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{ 
    int counter;
    float timeCount;
    public Text[] displyRef;
    string showing = string.Empty;
    bool isOnGUI = true;

    void Awake()
    {
        if(displyRef.Length > 0){
            isOnGUI = false;
        }
        Application.targetFrameRate = 60;//60FPSに設定
    }

    void Update()
    {
        counter++;
        timeCount+=Time.deltaTime;
        if(timeCount>=1.0f){
            // Subtracting one second, instead of zeroing, carries the leftover fraction into the
            // next window.
            timeCount--;
            showing = "FPS: " + counter.ToString();
            counter = 0;
        }

        if(!isOnGUI){
            Show();
        }
    }

    void Show(){
        foreach (Text displayElement in displyRef){
            displayElement.text = showing;
        }
    }

    void OnGUI()
    {
        if(isOnGUI){
            GUI.Label(new Rect(5.0f,5.0f,200.0f,100.0f), showing);
        }
    }
}
