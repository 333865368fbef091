/*
 * Tracks gaze damage on an object and turns it into a three-state button. onHit queues hits in
 * damageDelta, and Update folds them into trueDamageTaken scaled by frame time. Update also
 * subtracts regeneration once no hit has come for regenerationDelay seconds. When damage reaches
 * totalHealth, pushButton marks the object destroyed and shows the DOWN sprite. Its UnityEvents
 * let scene objects react, the helper methods forward to sound, animation, level and progress-bar
 * calls, and Reset or DelayedReset bring back the UP state with full health.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DestructableBehaviour : MonoBehaviour {
    //Component References should be added first to make it easier for Inspector Variables to be referenced.

//Public Variables
    [HideInInspector]
    public bool shouldRegenerate;
    public bool destroyed;
    public string gazeTag = "enemy";
    public float totalHealth = 100f;
    /// <summary>
    /// Holds totalHealth as it was in Awake so that Reset can restore it.
    /// </summary>
    private float savedHealth = 100f;
    public float regenerationDelay = 5f;
    public float regenerationAmount = 5f;
    public float damageReceived = 1f;

    //anything that shouldn't be seen in the inspector but that needs to be publically accessible:
    //use properties.
    public float currentHealth
    {
        get;
        private set;
    }

//Private Variables
    private float trueDamageTaken = 0f;
    /// <summary>
    /// Hits that arrived since the last Update; they are applied and then cleared every frame.
    /// </summary>
    private float damageDelta = 0f;
    public enum State{UP,DOWN,HOVER}
    public State currentState = State.UP;
    private bool canPlaySound = true;

//References
    public Image image;
    public Sprite upStateSprite;
    public Sprite hoverStateSprite;
    public Sprite downStateSprite;
    public AudioClip hoverSound;
    public AudioClip clickSound;
    //references can be defined here and set in the inspector.

//Unity Action References
    public UnityEvent OnSpawn;
    public UnityEvent OnHit;
    public UnityEvent OnUpdate;
    public UnityEvent OnDestruction;
//Method Definitions
    void Awake(){
        savedHealth = totalHealth;
        // Unity throws if the tag is not defined in the project, so gazeTag must name an existing
        // tag.
        gameObject.tag = gazeTag;
        gameObject.layer = 0;
        OnSpawn.Invoke();
    }

    public void onHit(){
        // The body is skipped only when the object is both destroyed and DOWN, but OnHit fires in
        // every case.
        if(!destroyed || currentState != State.DOWN ){
            // With no arguments, CancelInvoke drops every pending Invoke on this component, so
            // each hit restarts both timers and also drops a Reset queued by DelayedReset.
            CancelInvoke();
            damageDelta += damageReceived;
            // Under steady hits, soundReset keeps being pushed back, so the hover sound plays once
            // at the start and again only after a pause of at least 0.1 s.
            if(canPlaySound){
                if(hoverSound != null){
                    playSound(hoverSound);
                }
                canPlaySound = false;
            }
            shouldRegenerate = false;
            // Invoke finds methods by name, so renaming resetRegeneration or soundReset stops
            // these calls without any compile error.
            Invoke("resetRegeneration",regenerationDelay);
            Invoke("soundReset",0.1f);
            currentState = State.HOVER;
            setSprite();
        }
        OnHit.Invoke();
    }

    void soundReset(){
        canPlaySound = true;
    }

    void resetRegeneration(){
        shouldRegenerate = true;
    }

    public void disableBehaviour(){
        destroyed = true;
    }

    public void playSound(AudioClip clip)
    {
        AudioManager.instance.play(clip, "playerResponse", false);
    }

    public void playSoundBG1(AudioClip clip)
    {
        AudioManager.instance.play(clip, "bg1", false);
    }

    public void playSoundBG2(AudioClip clip)
    {
        AudioManager.instance.play(clip, "bg2", false);
    }

    public void updateHUDProgessBar(ProgressBarManager progressBar){
        if(!destroyed || currentState != State.DOWN ){
            // The bar shows remaining health as a fraction: 25 damage out of 100 gives 0.75.
            progressBar.SetProgress( 1f - trueDamageTaken/totalHealth );
        }
    }

    public void playLocalAnimation(string animationName){
        gameObject.GetComponent<Animator>().Play(animationName);
    }

    public void updateProgressBar(Renderer progressBar){
        if(!destroyed || currentState != State.DOWN ){
            progressBar.material.SetFloat("_StatusPercent",1f  - trueDamageTaken/totalHealth);
        }
    }

    public void DelayedReset(float waitTime){
        Invoke("Reset",waitTime);
    }

    public void Reset(){
        destroyed = false;
        currentState = State.UP;
        setSprite();
        trueDamageTaken = 0;
        // Health comes back from savedHealth, and the sprite returns to the UP image.
        totalHealth = savedHealth;
    }

    public void DebugMessage(string message){
        Debug.Log(message);
    }

    public void LoadLevel(string levelToLoad){
        Application.LoadLevel(levelToLoad);
    }

    public void setSprite(){
        if(image == null){
            return;
        }
        switch(currentState){
            case State.UP:
                image.sprite = upStateSprite;
                break;
            case State.DOWN:
                image.sprite = downStateSprite;
                break;
            case State.HOVER:
                image.sprite = hoverStateSprite;
                break;
        }
    }

    void Update(){
        if(!destroyed){
            if(shouldRegenerate){
                // regenerationAmount is a percentage of totalHealth per second, so 5 with 100
                // health heals 5 points each second.
                trueDamageTaken += -1f*(regenerationAmount*0.01f)*totalHealth*Time.deltaTime;
            }
            // Scaling by deltaTime makes the damage rate independent of frame rate: with
            // damageReceived 1 and one hit each frame, damage grows by about 1 per second.
            trueDamageTaken += damageDelta * Time.deltaTime;
            // The clamp to the range 0 to totalHealth keeps regeneration from going below zero and
            // keeps the bar from going past empty.
            if(trueDamageTaken < 0){
                trueDamageTaken = 0;
            }
            if(trueDamageTaken > totalHealth){
                trueDamageTaken = totalHealth;
            }
            damageDelta = 0f;
            // This is reached only when the clamp has pinned damage at totalHealth, and pushButton
            // sets destroyed, so it fires once until Reset.
            if(trueDamageTaken/totalHealth >= 1){
                pushButton(true);
            }
        }
        OnUpdate.Invoke();
    }

    public void pushButton(bool shouldPlaySound){
        destroyed = true;
        if(clickSound != null && shouldPlaySound){
            playSound(clickSound);
        }
        currentState = State.DOWN;
        setSprite();
        OnDestruction.Invoke();
    }
}
