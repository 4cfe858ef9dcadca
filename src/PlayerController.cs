/*
 * Moves, scores and kills the player of a 2D Unity game. A screen tap or arrow key calls Move,
 * which adds a force to the Rigidbody2D, turns the sprite and air effect toward the move
 * direction, plays a blow and spawns a pooled air puff. Trigger and collision callbacks sort
 * contacts by tag: hazards call Explode and raise PlayerPrefs counters that feed achievements,
 * coins play an effect and waterfalls raise gravity. Explode either freezes the player behind the
 * continue panel or plays the explosion and runs Die, which counts the death, raises DieEvent and
 * destroys the object. The flags die, start, _invincible, _firstDead and inWaterfall gate most of
 * this, and other components react through the events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Assigned in InitVariables during Start, so it stays null until then and each newly started
    /// player replaces it; PlayerParticleController polls it for that reason.
    /// </summary>
    public static  PlayerController instance;
    
	#region CLASS VARS
	[Tooltip("FX")]
	public AudioClip fxChoque;
	public AudioClip fxCollectCoin;
    /// <summary>
    /// Every clip under the Resources folder FX/&lt;_skinName&gt;; the last element serves as the
    /// explosion sound and the ones before it as random blow sounds.
    /// </summary>
    AudioClip[] _blowsFX;
    AudioClip fxExplode;

	[Tooltip("Controls")]
	public bool inverted = true;

	[Tooltip("Movement")]
	public float jumpForceX;
	public float jumpForceY;

	/// <summary>
	/// Blocks only tap and arrow input; the space key still reaches Explode.
	/// </summary>
	public bool PlayerLocked;

	[Tooltip("Air")]
	public GameObject _air;
	/// <summary>
	/// Where the air puff spawns relative to the player; x is negated while facing right, and the
	/// gizmos draw the unmirrored point.
	/// </summary>
	public Vector3 _airOffSet;
	public bool _hideAir;

	[Tooltip("Skin")]
	public string _skinName;

    AudioSource _stopAudAio;

    [Tooltip("Animation Variables")]
	public bool _splash;
	public int _x;
	public int _y;
	public LayerMask _layerLevels;

	//PRIVATE VARS
	[HideInInspector]public bool facingLeft;
	/// <summary>
	/// Once true, input, trigger and collision handling stop; Explode sets it on both the continue
	/// path and the real death.
	/// </summary>
	[HideInInspector]public bool die;
	/// <summary>
	/// Set when the continue panel is shown, so a later Explode goes straight to the death branch.
	/// </summary>
	public bool _firstDead;
	public bool _invincible;
	/// <summary>
	/// Move does nothing until ForceStartFlag sets this.
	/// </summary>
	[HideInInspector]public bool start;
    [HideInInspector]public Animator animator;
    
    [HideInInspector] public Text bestScoreTextEG;
	
	private Vector2 jumpForce;
    /// <summary>
    /// While true, the hit sound in OnTriggerEnter2D is skipped; waitForClip clears it once a
    /// tracked clip has had time to finish.
    /// </summary>
    private bool audioClipPlaying;
    private bool fxCoinCollectPlaying;
    private bool coinClipPlaying;
    /// <summary>
    /// While true, Move applies force without calling Blow.
    /// </summary>
    private bool inWaterfall;
    
    /// <summary>
    /// ExplodeEvent, CoinCollectEvent and WaterfallHitEvent pass a normalized direction from the
    /// player, WallHitEvent passes what WallHit is given, and ColliderContactEvent a world contact point.
    /// </summary>
    public delegate void ContactEvent(Vector3 contactPoint);
    public delegate void PlayerEvent();
    public event ContactEvent ExplodeEvent;
    public event ContactEvent WallHitEvent;
    public event ContactEvent WaterfallHitEvent;
    public event ContactEvent CoinCollectEvent;
    public event PlayerEvent DieEvent;
    public event PlayerEvent FlipEvent;
    public event PlayerEvent BlowEvent;
    public event PlayerEvent MoveEvent;
    public event ContactEvent ColliderContactEvent;
    
    /// <summary>
    /// AudioSource returned by the first coin sound and reused afterwards, so rapid coins restart
    /// one source.
    /// </summary>
    AudioSource _stopAudio;
    GameObject _water;

    GameObject _string;
	#endregion

    Rigidbody2D _rbody;

    /// <summary>
    /// Fetches the Rigidbody2D on first use and caches it.
    /// </summary>
    Rigidbody2D rbody
    {
        get
        {
            if (_rbody == null)
            {
                _rbody = GetComponent<Rigidbody2D>();
            }
            return _rbody;
        }
    }

	// Use this for initialization
	void Start () 
	{
        InitVariables();
        InitAir();
        InitString();
        InitSounds();
        InitPlayerPrefs();
	}

    void Update()
    {
        // Without a GameManager the game is treated as outside the main menu and input is read.
        if (GameManager.instance != null)
        {
            if (GameManager.instance._gameState == GameState.MainMenu)
            {
                return;
            }
        }
        if(!PlayerLocked)
        {
            PlayerMovement();
        }
        
        if(Input.GetKeyDown("space"))
        {
            // Passing Vector3.zero makes ExplodeEvent report the direction from the player toward
            // the world origin.
            Explode(Vector3.zero);
        }
    }

    void PlayerMovement()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // Taps are split by screen half, for example on a 1080-pixel-wide screen a tap at x
            // 300 calls Move(inverted); with inverted true that pushes right.
            if(Input.mousePosition.x < Screen.width/2)
            {
                Move(inverted);
            }
            else
            {
                Move(!inverted);
            }
        }

        #region INPUT
        // The right arrow shares the left-half tap mapping and the left arrow the right-half one.
        if (Input.GetKeyDown("right"))
        {
            Move(inverted);
        }

        else if (Input.GetKeyDown("left"))
        {
            Move(!inverted);
        }
        #endregion
    }

    public void PlayCoinAnimation()
    {
        animator.SetTrigger("Coin");
        if (_stopAudio == null)
        {
            _stopAudio = AudioManager.instance.Play(fxCollectCoin , false, gameObject);
        }
            else
        {
                _stopAudio.clip = fxCollectCoin;
                _stopAudio.Stop();
                _stopAudio.Play();
        }
        // Starts a single wait per coin clip; setting audioClipPlaying also mutes hit sounds until
        // the clip length has passed.
        if (!coinClipPlaying)
        {
            audioClipPlaying = true;
            coinClipPlaying = true;
            StartCoroutine(waitForClip(fxCollectCoin));
        }
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        #region COLLISION ENTER
        if(!die)
        {
            // Hazard counters use different thresholds: Spikes checks at 50 or more, Dart above
            // 50, and Void above 9, so the tenth void fall is the first to check.
            if(other.CompareTag("Spikes"))
            {
                Debug.Log("Death by: " + other.name);
                PlayerPrefs.SetInt("Spikes", (PlayerPrefs.GetInt("Spikes") + 1));
                Explode(other.transform.position);
                if(PlayerPrefs.GetInt("Spikes") >= 50)
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.Spiked);
                }
            }
            else if(other.CompareTag("Dart"))
            {
                PlayerPrefs.SetInt("Dart", (PlayerPrefs.GetInt("Dart") + 1));
                Explode(other.transform.position);
                if(_skinName == "012Bee")
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.DrBeeees);
                }
                if(PlayerPrefs.GetInt("Dart") > 50)
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.ThatHurts);
                }
            }
            else if(other.CompareTag("Void"))
            {
                Explode(other.transform.position);
                PlayerPrefs.SetInt("Void", (PlayerPrefs.GetInt("Void") + 1));
                if(PlayerPrefs.GetInt("Void") > 9)
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.LearnToFly);
                }
            }
            if(other.CompareTag("Coin"))
            {
                other.enabled = false;
                other.GetComponent<Animator>().Play("Shine");
                PlayCoinAnimation();
            }
            // Any tag other than Coin, Waterfall or Prop, the hazard tags above included, reaches
            // the last branch, which plays the hit sound only when no tracked clip is playing.
            if(other.CompareTag("Coin"))
            {
                other.enabled = false;
                PlayCoinAnimation();
                other.GetComponent<Animator>().Play("Shine");
                if(CoinCollectEvent!=null) {CoinCollectEvent.Invoke((other.transform.position-transform.position).normalized);}
            }
            else if(other.CompareTag("Waterfall"))
            {
                // Gravity 2.5 applies only inside the waterfall; leaving it or continuing sets
                // gravity back to 1, not to a saved value.
                rbody.gravityScale = 2.5f;
                _water.SetActive(true);
                inWaterfall = true;
                if(WaterfallHitEvent!=null) {WaterfallHitEvent.Invoke((other.transform.position-transform.position).normalized);}
            }
            else if(!other.CompareTag("Prop"))
            {
                if(!audioClipPlaying)
                {
                    audioClipPlaying = true;
                    AudioManager.instance.Play(fxChoque, 0.65f, 0.7f, false);
                    StartCoroutine(waitForClip(fxChoque));
                }
            }

        }
        #endregion

    }

    void OnTriggerExit2D(Collider2D other)
    {
        if(other.CompareTag("Waterfall"))
        {
            rbody.gravityScale = 1f;
            _water.SetActive(false);
            inWaterfall = false;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!die)
        {
            // Fires for every collision while alive, before any tag check, with the first contact
            // point in world space; the dust effect listens here.
            if (ColliderContactEvent != null) { ColliderContactEvent.Invoke(collision.contacts[0].point); }
            if (collision.gameObject.CompareTag("Spikes"))
            {
                Debug.Log("Death by: " + collision.gameObject.name);
                PlayerPrefs.SetInt("Spikes", (PlayerPrefs.GetInt("Spikes") + 1));
                Explode(collision.gameObject.transform.position);
                if (PlayerPrefs.GetInt("Spikes") >= 50)
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.Spiked);
                }
            }
            else if (collision.gameObject.CompareTag("Dart"))
            {
               
                Explode(collision.gameObject.transform.position);
                PlayerPrefs.SetInt("Dart", (PlayerPrefs.GetInt("Dart") + 1));
                if (_skinName == "012Bee")
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.DrBeeees);
                }
                if (PlayerPrefs.GetInt("Dart") > 50)
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.ThatHurts);
                }
                
            }
            else if (collision.gameObject.CompareTag("Void"))
            {
                Explode(collision.gameObject.transform.position);
                PlayerPrefs.SetInt("Void", (PlayerPrefs.GetInt("Void") + 1));
                if(PlayerPrefs.GetInt("Void") > 9)
                {
                    AchievementHandler.instance.CheckAchiev(eAchievements.LearnToFly);
                }
            }
            
         }
        
    }
   
    void OnCollisionExit2D(Collision2D collision)
    {
        // Clears the animator's x and y floats whenever any collision ends.
        animator.SetFloat("x", 0);
        animator.SetFloat("y", 0);
    }

    // INITIALIZERS
    public void InitVariables()
    {
        animator = GetComponent<Animator>();
        instance = this;
        start = false;
        // Flip toggles this together with the sign of localScale.x, so the two stay in step from
        // this starting state.
        facingLeft = true;
        die = false;
        _firstDead = false;
        _invincible = false;
        inWaterfall = false;

        audioClipPlaying = false;
        fxCoinCollectPlaying = false;
        coinClipPlaying = false;
    }

    public void InitAir()
    {
        // Forces the air effect's x scale to 1 so Flip's mirroring starts from a known sign
        // matching facingLeft.
        Vector3 tmpLocations = _air.transform.localScale;
        tmpLocations.x = 1;
        _air.transform.localScale = tmpLocations;
    }
    
    public void InitString()
    {
        // Transform.Find returns null for a missing child, so reading .gameObject then throws;
        // children named "String" and "water" are required.
        _string = transform.Find("String").gameObject;

        _water = transform.Find("water").gameObject;
        _water.SetActive(false);
        _string.SetActive(false);
    }
    
    public void InitSounds()
    {
        // Sound clips -------------------------------------------
        _blowsFX = Resources.LoadAll<AudioClip>("FX/" + _skinName);
        // Needs at least one clip in the folder or indexing by Length-1 throws; with one clip,
        // Blow falls back to that same clip because Random.Range(0, 0) returns 0.
        fxExplode = _blowsFX[_blowsFX.Length-1];
    }

    public void InitPlayerPrefs()
    {
        // Defaults are written only when a key is missing, so stored counts persist between
        // sessions.
        if(!PlayerPrefs.HasKey("PlayerDirection"))
        {
            PlayerPrefs.SetInt("PlayerDirection", 1);
        }
        if(!PlayerPrefs.HasKey("Spikes"))
        {
            PlayerPrefs.SetInt("Spikes", 0);
        }
        if(!PlayerPrefs.HasKey("Dart"))
        {
            PlayerPrefs.SetInt("Dart", 0);
        }
        if(!PlayerPrefs.HasKey("Void"))
        {
            PlayerPrefs.SetInt("Void", 0);
        }

        // A stored 1 means inverted; any other value means not inverted.
        inverted = PlayerPrefs.GetInt("PlayerDirection") == 1;
    }

    public void Blow()
    {
        // If Blow is already the current state on layer 0 it is replayed from time 0, so rapid
        // taps restart it instead of relying on the trigger.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Blow"))
        {
            animator.Play("Blow", -1, 0f);
        }
        else
        {
            animator.SetTrigger("Blow");
        }
        
        // Integer Random.Range excludes its maximum, so picks come from index 0 to Length-2,
        // keeping the final explosion clip out.
        AudioClip tmpClip = _blowsFX[Random.Range(0, _blowsFX.Length-1)];
        AudioManager.instance.Play(tmpClip, 0.9f, 1f, 0.9f, 1.0f);
        _string.GetComponent<Animator>().Play("Blow");
        if(BlowEvent!=null) {BlowEvent.Invoke();}
    }

    public void WallHit(Vector3 tmp)
    {
        if(WallHitEvent!=null) {WallHitEvent.Invoke(tmp);}
    }
    
    public void ForceStartFlag()
    {
        start = true;
    }

    public void Move(bool right)
    {
        #region RIGHT
        // Input is ignored before the start flag is set and after death.
        if(!die && start)
        {
            if(!inWaterfall)
            {
                Blow();
            }

            if(right)
            {
                // For example jumpForceX 100 and jumpForceY 300 give (100, 300) here and (-100,
                // 300) for a left move.
                jumpForce = new Vector2(jumpForceX, jumpForceY);
                // Flip runs only when the direction changes, so repeated moves the same way keep
                // the current scale.
                if(facingLeft)
                {
                    Flip();
                }
                rbody.AddForce(jumpForce);
            }
            #endregion

            #region LEFT
            else
            {
                jumpForce = new Vector2 (-jumpForceX, jumpForceY);
                if(!facingLeft)
                {
                    Flip();
                }
                rbody.AddForce(jumpForce);
            }
            #endregion

            if(!_hideAir && !die)
            {
                if(facingLeft)
                {
                    // With an offset of (0.5, -0.3) and the player at x 2, a left-facing puff
                    // spawns at x 2.5 and a right-facing one at x 1.5.
                    var containerPosition = new Vector3(transform.position.x + _airOffSet.x, transform.position.y + _airOffSet.y, 0);
                    ObjectPoolExtensions.Spawn(_air, containerPosition);
                }

                else
                {
                    var containerPosition = new Vector3(transform.position.x + (_airOffSet.x * -1), transform.position.y + _airOffSet.y, 0);
                    ObjectPoolExtensions.Spawn(_air, containerPosition);
                }
            }
            if(MoveEvent!=null) {MoveEvent.Invoke();}
        }
    }

    void Flip()
    {
        facingLeft = !facingLeft;
        
        Vector3 locationScale = transform.localScale;
        locationScale.x *= -1;
        transform.localScale = locationScale;

        // Mirrors _air as well, keeping its x scale sign in step with the player's.
        Vector3 tmpLocations = _air.transform.localScale;
        tmpLocations.x *= -1;
        _air.transform.localScale = tmpLocations;
        if(FlipEvent!=null) {FlipEvent.Invoke();}
    }

    public void DeactivateColliders()
    {
        // Affects only CircleCollider2D components on this object; box colliders stay as they are.
        CircleCollider2D[] tmpColliders = gameObject.transform.GetComponents<CircleCollider2D>();
        foreach (CircleCollider2D tmpCollider in tmpColliders)
        {
            tmpCollider.enabled = false;

        }  
    }

    public void ActivateColliders()
    {
        CircleCollider2D[] tmpColliders = gameObject.transform.GetComponents<CircleCollider2D>();
        foreach (CircleCollider2D tmpCollider in tmpColliders)
        {
            tmpCollider.enabled = true;

        }  
    }

    /// <summary>
    /// While the delay runs Explode neither kills nor shows the panel; nearby levels are removed
    /// when it begins.
    /// </summary>
    IEnumerator Invincible(float delay)
    {
        _invincible = true;
        LevelManager.instance.RemoveNearLevels();
        yield return new WaitForSeconds(delay);
        _invincible = false;
    }

    /// <summary>
    /// Resumes after a continue: undoes the zero gravity set by Explode, leaves the waterfall state
    /// and gives 3 seconds of invincibility with matching blinking.
    /// </summary>
    public void ContinueFromThisPoint()
    {
        float tmpTime = 3f;

        rbody.gravityScale = 1f;
        animator.SetTrigger("Regenerate");
        _water.SetActive(false);
        inWaterfall = false;
        StartCoroutine(Invincible(tmpTime));
        StartCoroutine(BlinkAlpha(tmpTime, 0.1f));
    }

    /// <summary>
    /// Each pass lasts 2 * speed seconds, so 3 seconds at 0.1 gives about 15 semi-transparent and
    /// normal cycles, ending on the colour read at the start.
    /// </summary>
    IEnumerator BlinkAlpha(float duration, float speed)
    {
        Color normal     = gameObject.GetComponent<SpriteRenderer>().color;
        Color semiTransparent      = gameObject.GetComponent<SpriteRenderer>().color;
        semiTransparent.a = 0.2f;
        float increment = speed * 2f;
        for (float i = 0f; i < duration; i= i + increment)
        {
            // Flash on
            gameObject.GetComponent<SpriteRenderer>().color = semiTransparent;
            yield return new WaitForSeconds(speed);
            // Flash off
            gameObject.GetComponent<SpriteRenderer>().color =  normal;
            yield return new WaitForSeconds(speed);
        }
    }

    public void Explode(Vector3 contactPoint)
    {
        // Reports the direction from the player to contactPoint; a contact at the player's own
        // position gives a zero vector.
        if(!die && !_invincible && ExplodeEvent!=null) {ExplodeEvent.Invoke((contactPoint-transform.position).normalized);}
        // Refreshes the continue cost before it is read on the next lines.
        GameManager.instance.SetCoinsToContinue();
        int _currentCoins = PlayerPrefs.GetInt("Coins");
        int _minimumCoinsToShowContinue = GameManager.instance._coinsToContinue;

        bool _exitsCondition = false; 
        int _currentScore = GameManager.instance.score;

        // Both modes require a score of at least 5 before a continue is offered.
        if (GameManager.instance.EasyMode)
        {
            if (_currentScore >= 5)
            {
                _exitsCondition = true;
            }
        }
        else
        {
            if (_currentScore >= 5)
            {
                _exitsCondition = true;
            }
        }




        // The panel is offered only on the first death, when a rewarded video is ready or coins
        // cover the cost, and only at score 5 or more; for example score 7 with 20 coins against a
        // cost of 15 shows it.
        if (!_firstDead)
        {
            if (Advertisement.IsReady("rewardedVideo") ||
                _currentCoins >= _minimumCoinsToShowContinue)
            {

                if (!_invincible && _exitsCondition)
                {
                    GameManager.instance.ShowContinuePanel();
                    _firstDead = true;
                    die = true;

                    animator.SetTrigger("Explode");
                    _string.GetComponent<Animator>().Play("Explode");
                    // Zero gravity and velocity hold the exploded player in place while the continue
                    // panel is open; return skips Die so the object survives.
                    rbody.gravityScale = 0;
                    rbody.velocity = Vector2.zero;
                    return;
                }
            }
        }



        if (!die && !_invincible)
        {
            _string.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
            // Clearing the flag first lets the explosion sound play even when another tracked clip
            // is still running.
            audioClipPlaying = false;
            
            if(!audioClipPlaying && !die)
            {
                audioClipPlaying = true;
                AudioManager.instance.Play(fxExplode, false);
                StartCoroutine(waitForClip(fxExplode));
            }
            // Set after the sound check, which needs die still false.
            die = true;

            animator.SetTrigger("Explode");
            _string.GetComponent<Animator>().Play("Explode");
			StartCoroutine (Die());
        }
    }

    /// <summary>
    /// The thresholds test the count read before this increment, so a stored 101 becomes 102 and is
    /// the first value above 100 to check FlyYouFool.
    /// </summary>
    void AddDead()
    {
        if (PlayerPrefs.HasKey("Deads"))
        {
            int _deads = PlayerPrefs.GetInt("Deads");
            PlayerPrefs.SetInt("Deads", _deads + 1);

            if (_deads > 1000)
            {
                Debug.Log("Deaths: " + _deads);
                AchievementHandler.instance.CheckAchiev(eAchievements.DeadNoPls);
            }
            if (_deads > 100)
            {
                AchievementHandler.instance.CheckAchiev(eAchievements.FlyYouFool);
            }
        }
        else
        {
            PlayerPrefs.SetInt("Deads", 1);
        }
    }

    /// <summary>
    /// Goes straight to Die, skipping the explosion animation, sound and the die flag.
    /// </summary>
    public void ForceDead()
    {
        StartCoroutine(Die());
    }

	/// <summary>
	/// Counts the death at once, waits half a second for the explosion animation, raises DieEvent
	/// and destroys the player, which also ends its coroutines.
	/// </summary>
	IEnumerator Die()
	{
        AddDead();
        
	    float tmpTime = 0.5f;
        yield return new WaitForSeconds (tmpTime);
        if(DieEvent!=null) {DieEvent.Invoke();}

        Destroy (gameObject);
	}

    /// <summary>
    /// Both loops run until the object is destroyed, and each call starts another pair.
    /// </summary>
    public void StartBlink()
    {
        StartCoroutine(Blink());
        StartCoroutine(CheckScore());
    }

    void FixedUpdate()
    {
        if (Camera.main != null)
        {
            // Drifting more than 30 units from the main camera explodes the player in place; once
            // die is set, repeated calls each step do not kill it again.
            if (Vector2.Distance(Camera.main.transform.position, transform.position) > 30)
            {
                Explode(transform.position);
            }
        }
    }

    IEnumerator CheckScore()
    {
        // The int cast truncates toward zero, so a start at y 0.7 or -0.7 records 0.
        int LastYPosition = (int)transform.position.y;
        while(true)
        {
            Debug.DrawLine(new Vector3(-100, LastYPosition), new Vector3(-100, LastYPosition));
            yield return new WaitForFixedUpdate();
            // One point per climb of more than 2 units: from 0, y 2.1 scores and records 2, and
            // the next point needs y above 4; falling never lowers the mark.
            if(transform.position.y > LastYPosition+2)
            {
                GameManager.instance.AddScore(1);
                LastYPosition = (int) transform.position.y;
            }

        }
    }

    IEnumerator Blink()
    {
        while(true)
        {
            // Waits a random 1.5 to 3 seconds between blinks.
            yield return new WaitForSeconds(Random.Range(1.5f, 3f));
            animator.SetTrigger("Blink");
        }
    }

    IEnumerator waitForClip(AudioClip waitFor)
    {
        // Clears both flags when any tracked clip's length has passed, even if the wait was
        // started for a different clip.
        yield return new WaitForSeconds(waitFor.length);
        audioClipPlaying = false;
        coinClipPlaying = false;
    }

    //DEBUG DRAW COLLIDERS
    void OnDrawGizmos()
    {
        BoxCollider2D[] boxColliders = GetComponents<BoxCollider2D>();
        CircleCollider2D[] circleColliders = GetComponents<CircleCollider2D>();

        //SHAPES LEFT VIEW
        Gizmos.color = Color.yellow;

        //SHAPES RIGHT VIEW
        Gizmos.color = Color.green;
        if (boxColliders.Length > 0)
        {
            for (int i = 0; i < boxColliders.Length; i++)
            {
                Gizmos.DrawWireCube(boxColliders[i].bounds.center, boxColliders[i].bounds.size);
            }  
        }

        if (circleColliders.Length > 0)
        {
            for (int i = 0; i < circleColliders.Length; i++)
            {
                // Scales the radius by the largest scale component, so a mirrored scale (-1, 1, 1)
                // still gives 1.
                float _scaleCollider = System.Math.Max(gameObject.transform.localScale.x, System.Math.Max(gameObject.transform.localScale.y, gameObject.transform.localScale.z));
                Gizmos.DrawWireSphere(circleColliders[i].bounds.center, circleColliders[i].radius * _scaleCollider);
            }  
        }
        // Marks the air spawn point as used when facing left.
        Gizmos.color = Color.red;
        Vector3 _tmp = new Vector3(transform.position.x + _airOffSet.x, transform.position.y + _airOffSet.y, 0);
        Gizmos.DrawWireSphere(_tmp, 0.1f);
    }
}
