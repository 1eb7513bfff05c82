/*
 * Runs one level of a car-parking game: it counts parked cars against the cars tagged at start,
 * runs the level clock for timed and box modes, shows stars and drives the pause and level-select
 * menus. Update polls state flags each frame (paused, _window, flashTime, timeOut) and turns them
 * into UI changes, so most public methods just set one of those flags. The clock values live in
 * LevelSettings and are counted down in FixedUpdate only while timeGo is set and no flash or title
 * is active. Progress, stars and settings are kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class gameController : MonoBehaviour
{
    private LevelSettings _levelSet;

    /// <summary>
    /// Compared each frame with cars.Length; reaching it wins the level once, guarded by _canWin.
    /// </summary>
    public int parkedCars;

    public Text t_parkedCars;

    public Text t_fps;
   
    private float _fps;

    public GameObject congradilations;

    public GameObject t_lose;

    [Space (10)]
    public GameObject[] cars;

    private SmoothCamFollow _camLook;

    [Space(10)]
    public bool paused;

    public GameObject pauseDialog;

    /// <summary>
    /// Time scale saved in Start so Restart can put it back before reloading the scene.
    /// </summary>
    private float _startTimescale;

    /// <summary>
    /// Best star count saved for this level; PlayerWin adds only the difference to the global
    /// total.
    /// </summary>
    public int oldStarsCollected;

    public Image[] stars;

    public Image[] starsEndScreen;

    public Text t_changeCarTimer;

    public GameObject changeCarTimerImage;

    [Space(10)]
    private string _window = string.Empty;

    /// <summary>
    /// Indexed by submenu: 0 options, 1 handing options, 2 level select, 3 closed levels.
    /// </summary>
    public GameObject[] menuWindows;

    /// <summary>
    /// Current page of the level-select scroller, kept within the bounds of levelsSelectBars each
    /// frame.
    /// </summary>
    public int levelsBarNumber;

    public Transform levelScrollContent;

    public GameObject[] levelsSelectBars;

    public Transform[] dots;
    
    public Transform levelsSelectEndPos;

    public Transform levelsSelect;

    [Space(10)]
    public string levelToOpen;

    /// <summary>
    /// Entry 0 holds the levelNames index of the current level once PlayerWin has run; later
    /// entries are unlock flags, 1 meaning opened, saved under "openedLevels_" plus the index.
    /// </summary>
    public int[] openedLevels;

    /// <summary>
    /// Scene names in play order, replaced in Start by the saved names; a level's position here is
    /// its index into openedLevels.
    /// </summary>
    public string[] levelNames;

    [Space(10)]
    public GameObject[] handingSystems;

    private int globalStars;

    private int starsToOpenBlock1;

    private int starsToOpenBlock2;

    /// <summary>
    /// Keeps PlayerWin from being triggered more than once from Update.
    /// </summary>
    public bool _canWin = true;

    [Space(10)]
    public int starsCollected = 3;
    
    /// <summary>
    /// 0 activates handingSystems[0] and any other value handingSystems[1]; it is read from
    /// preferences every frame.
    /// </summary>
    public int leftHandSystem = 1;
    
    public bool levelEnd;

    [HideInInspector]
    public bool levelLose;

    [HideInInspector]
    public bool title;

    private string _nameOfLevel = string.Empty;

    private GameObject music;

    private GameObject musicmenu;

    public AudioClip carOff;

    public AudioClip timeEnd;

    public AudioClip flashCollected;

    public AudioClip count321;

    private float gameMusicVolume;

    private float menuMusicVolume;

    [Space(10)] 
    public Text timerUI;

    public GameObject timeOutText;

    private bool timeGo;

    private bool timeOut;

    /// <summary>
    /// One-shot guard so the time-out text, sound and coroutine fire only once.
    /// </summary>
    private bool canTimeOut = true;

    public Color timerEndsColor;

    private Color timerNormalColor = Color.white;

    private AudioSource timerEndsSound;

    [Space(10)] 
    public Button flashBtn;

    private bool flashTime;

    private bool _canFlashTime = true;

    /// <summary>
    /// Copy of the inspector flash duration, used to refill flashTimeCount after each flash ends.
    /// </summary>
    private float flashTimeCountOrigin;

    public float flashTimeCount = 15f;
  
    public GameObject freezeImage;

    public GameObject[] flashesObj;

    private GameObject Ad;

    private void OnApplicationQuit()
    {
        menuController.openLogo = 1;
    }

	// Use this for initialization
	void Start ()
	{
        if (GameObject.Find("AD") != null)
	    {
            Ad = GameObject.Find("AD");
        }
        
        _levelSet = GameObject.Find("LevelSettings").GetComponent<LevelSettings>();

	    music = GameObject.Find("MUSIC");

	    musicmenu = GameObject.Find("MUSICMENU");

	    // The menu track stays off during play and is switched on by Pause.
	    musicmenu.SetActive(false);

	    // Volumes are captured before any muting so the music setting in Update can restore them.
	    gameMusicVolume = music.GetComponent<AudioSource>().volume;

	    menuMusicVolume = musicmenu.GetComponent<AudioSource>().volume;

        _nameOfLevel = SceneManager.GetActiveScene().name;
        
	    PlayerPrefs.SetInt("openLogo", 0);

	    congradilations.SetActive(false);

	    cars = GameObject.FindGameObjectsWithTag("car");

	    _camLook = Camera.main.GetComponent<SmoothCamFollow>();

	    _startTimescale = Time.timeScale;

	    t_changeCarTimer.enabled = false;

	    menuWindows[2].SetActive(true);

	    globalStars = PlayerPrefs.GetInt("stars");

	    starsToOpenBlock1 = PlayerPrefs.GetInt("starsToOpenBlock1");

	    starsToOpenBlock2 = PlayerPrefs.GetInt("starsToOpenBlock2");

	    if (PlayerPrefs.HasKey("oldStarsCollected:" + _nameOfLevel))
	    {
	        oldStarsCollected = PlayerPrefs.GetInt("oldStarsCollected:" + _nameOfLevel);
	    }
	    else
	    {
	        oldStarsCollected = 0;
	    }

	    if (PlayerPrefs.HasKey("leftHandSystem"))
	    {
	        leftHandSystem = PlayerPrefs.GetInt("leftHandSystem");
	    }
	    else
	    {
	        leftHandSystem = 1;
	    }

	    // The inspector values are replaced by the saved ones; a missing integer key reads as 0,
	    // which leaves a level locked.
	    for (int i = 0; i < levelNames.Length; i++)
	    {
	        levelNames[i] = PlayerPrefs.GetString("levelNames_" + i);
	    }
        
	    for (int j = 0; j < openedLevels.Length; j++)
	    {
	        openedLevels[j] = PlayerPrefs.GetInt("openedLevels_" + j);
	    }

        // ----------------------- time bar -----------------------
	    if (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame)    
	    {
	        timerUI.enabled = true;
	    }
	    else
	    {
	        timerUI.enabled = false;
	    }

	    timerEndsSound = GetComponent<AudioSource>();

	    if (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame)
	    {
	        timeGo = true;
	    }

	    // Box mode earns stars upward from 0, while the other modes begin from the configured
	    // count.
	    if (_levelSet.type == LevelSettings.ComponentType.boxGame)
	    {
	        starsCollected = 0;
	    }
        // ---------------------- end timer bar  ----------------------

        flashesObj = GameObject.FindGameObjectsWithTag("flash");

        flashTimeCountOrigin = flashTimeCount;
    }

    private IEnumerator _Start()
    {
        yield return new WaitForSeconds(0.1f);

        flashesObj = GameObject.FindGameObjectsWithTag("flash");
    }

    void Update ()
    {
        // Level 1's unlock flag is forced on every frame, so it is open whatever was saved.
        openedLevels[1] = 1;

        // Releasing Left Alt sets the parked count to the number of cars, which meets the win
        // check further down in the same frame; releasing Right Alt adds one saved star.
        if (Input.GetKeyUp(KeyCode.LeftAlt))
	    {
	        parkedCars = cars.Length;
	    }

        if (Input.GetKeyUp(KeyCode.RightAlt))
	    {
	        globalStars++;
            PlayerPrefs.SetInt("stars", globalStars);
        }

	    if (PlayerPrefs.HasKey("leftHandSystem"))
	    {
	        leftHandSystem = PlayerPrefs.GetInt("leftHandSystem");
	    }

	    if (leftHandSystem == 0)
	    {
	        handingSystems[0].SetActive(true);
            handingSystems[1].SetActive(false);
	    }
	    else
	    {
            handingSystems[0].SetActive(false);
            handingSystems[1].SetActive(true);
        }

	    // Frame rate from the last frame time, shown without decimals; a 0.02 s frame shows 50.
	    _fps = 1f / Time.deltaTime;
        
        t_fps.text = "fps: " + _fps.ToString("##");

        t_parkedCars.text = "Cars: " + parkedCars;

        // With no tagged cars both counts are 0, so the level is won on the first frame.
        if (parkedCars == cars.Length && _canWin)
	    {
	        PlayerWin();
            _canWin = false;
	    }

        // ************************ pause ************************
	    if (paused)
	    {
            pauseDialog.SetActive(true);
	    }
	    else
	    {
            pauseDialog.SetActive(false);
        }
        // ##################### end pause #####################

	    if (_levelSet.type != LevelSettings.ComponentType.boxGame)
	    {
	        // Outside box mode the count decides which HUD stars get state 1 and which end-screen
	        // stars are hidden; for example, 1 star leaves stars[0] enabled and sets state 1 on
	        // stars[1] and stars[2].
	        switch (starsCollected)
	        {
	            case 0:
	                stars[0].GetComponent<starAnimator>().state = 1;
	                stars[1].GetComponent<starAnimator>().state = 1;
	                stars[2].GetComponent<starAnimator>().state = 1;
	                starsEndScreen[0].enabled = false;
	                starsEndScreen[1].enabled = false;
	                starsEndScreen[2].enabled = false;
                    break;
	            case 1:
	                stars[0].enabled = true;
                    stars[1].GetComponent<starAnimator>().state = 1;
                    stars[2].GetComponent<starAnimator>().state = 1;
                    starsEndScreen[0].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[1].enabled = false;
	                starsEndScreen[2].enabled = false;
                    break;
	            case 2:
	                stars[0].enabled = true;
	                stars[1].enabled = true;
	                stars[2].GetComponent<starAnimator>().state = 1;
                    starsEndScreen[0].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[1].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[2].enabled = false;
                    break;
	            case 3:
	                stars[0].enabled = true;
	                stars[1].enabled = true;
	                stars[2].enabled = true;
                    starsEndScreen[0].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[1].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[2].GetComponent<starAnimator>().state = 0;
                    break;
	        }
	    }
	    else
	    {
	        // In box mode every star is driven through starAnimator: state 0 for earned stars, and
	        // state 1 for all of them at 0; cases 1 and 2 leave the remaining stars as they were.
	        switch (starsCollected)
	        {
	            case 0:
	                stars[0].GetComponent<starAnimator>().state = 1;
	                stars[1].GetComponent<starAnimator>().state = 1;
	                stars[2].GetComponent<starAnimator>().state = 1;
                    starsEndScreen[0].GetComponent<starAnimator>().state = 1;
	                starsEndScreen[1].GetComponent<starAnimator>().state = 1;
	                starsEndScreen[2].GetComponent<starAnimator>().state = 1;
                    break;
	            case 1:
	                stars[0].GetComponent<starAnimator>().state = 0;
                    starsEndScreen[0].GetComponent<starAnimator>().state = 0;
	                break;
	            case 2:
	                stars[0].GetComponent<starAnimator>().state = 0;
	                stars[1].GetComponent<starAnimator>().state = 0;
                    starsEndScreen[0].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[1].GetComponent<starAnimator>().state = 0;
	                break;
	            case 3:
	                stars[0].GetComponent<starAnimator>().state = 0;
	                stars[1].GetComponent<starAnimator>().state = 0;
	                stars[2].GetComponent<starAnimator>().state = 0;
                    starsEndScreen[0].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[1].GetComponent<starAnimator>().state = 0;
	                starsEndScreen[2].GetComponent<starAnimator>().state = 0;
	                break;
	        }
	    }

	    // A negative count matches no case above, so the stars do not change on the frame it
	    // appears; it is raised to 0 for the next frame.
	    if (starsCollected < 0)
	    {
	        starsCollected = 0;
	    }

        // ---------------------- windows settings ----------------------

	    if (_window == "options")
	    {
	        menuWindows[0].SetActive(true);
	    }
	    else
	    {
            menuWindows[0].SetActive(false);
        }

	    if (_window == "optionsHanding")
	    {
	        menuWindows[1].SetActive(true);
	    }
	    else
	    {
	        menuWindows[1].SetActive(false);
	    }

	    if (_window == "levelSelect")
	    {
	        // While it is open, the level-select panel slides along x toward levelsSelectEndPos,
	        // closing 7 × frame time of the gap each frame; when it is closed the panel is parked
	        // at x 2000.
	        levelsSelect.localPosition = new Vector2(Mathf.Lerp(levelsSelect.localPosition.x, levelsSelectEndPos.localPosition.x, Time.deltaTime * 7f), -79);
	        menuWindows[2].SetActive(true);
	    }
	    else
	    {
	        levelsSelect.localPosition = new Vector2(2000, -79);
	        menuWindows[2].SetActive(false);
	    }

	    if (_window == "closedLevels")
	    {
	        menuWindows[3].SetActive(true);
	    }
	    else
	    {
	        menuWindows[3].SetActive(false);
	    }
        // While mouse button 0 is held, the page is chosen from the content's x: between 600 and
        // 2000 is page 0, between -600 and 600 is page 1, between -2000 and -600 is page 2;
        // exactly ±600 keeps the previous page.
        if (levelScrollContent.localPosition.x < 2000)
	    {
	        if (levelScrollContent.localPosition.x > 600)
	        {
	            if (Input.GetMouseButton(0))
	            {
	                levelsBarNumber = 0;
                }
	        }
	    }

	    if (levelScrollContent.localPosition.x < 600)
	    {
	        if (levelScrollContent.localPosition.x > -600)
	        {
	            if (Input.GetMouseButton(0))
	            {
	                levelsBarNumber = 1;
                }
	        }
	    }

	    if (levelScrollContent.localPosition.x < -600)
	    {
	        if (levelScrollContent.localPosition.x > -2000)
	        {
	            if (Input.GetMouseButton(0))
	            {
	                levelsBarNumber = 2;
                }
	            
	        }
	    }

	    // dots[0] is moved onto the dot of the current page; once the button is released, the
	    // content eases toward that page's x (1280, 0 or -1280) by 5 × frame time of the gap,
	    // about 8% per frame at 60 fps.
	    if (levelsBarNumber == 0)
	    {
	        dots[0].position = dots[1].position;

	        if (!Input.GetMouseButton(0))
	        {
	            levelScrollContent.localPosition = new Vector3(Mathf.Lerp(levelScrollContent.localPosition.x, 1280, 5f * Time.deltaTime), levelScrollContent.localPosition.y, 0);
	        }
	    }

	    if (levelsBarNumber == 1)
	    {
	        dots[0].position = dots[2].position;

	        if (!Input.GetMouseButton(0))
	        {
	            levelScrollContent.localPosition = new Vector3(Mathf.Lerp(levelScrollContent.localPosition.x, 0, 5f * Time.deltaTime), levelScrollContent.localPosition.y, 0);
	        }
	    }

	    if (levelsBarNumber == 2)
	    {
	        dots[0].position = dots[3].position;

	        if (!Input.GetMouseButton(0))
	        {
	            levelScrollContent.localPosition = new Vector3(Mathf.Lerp(levelScrollContent.localPosition.x, -1280, 5f * Time.deltaTime), levelScrollContent.localPosition.y, 0);
	        }
	    }
        // -------------------- END windows settings --------------------

        // ---------------------- bars settings ----------------------
        if (levelsBarNumber > levelsSelectBars.Length-1)
	    {
	        levelsBarNumber = levelsSelectBars.Length - 1;
	    }

	    if (levelsBarNumber < 0)
	    {
	        levelsBarNumber = 0;
	    }
        // ------------------ end bars settings ------------------

        // ------------------------- Music settings -------------------------
	    if (PlayerPrefs.GetInt("music") == 1)
	    {
	        music.GetComponent<AudioSource>().volume = gameMusicVolume;

	        musicmenu.GetComponent<AudioSource>().volume = menuMusicVolume;
	    }

	    if (PlayerPrefs.GetInt("music") == 0)
	    {
            music.GetComponent<AudioSource>().volume = 0f;

            musicmenu.GetComponent<AudioSource>().volume = 0f;
        }
        // ------------------------ end Music settings ------------------------

        // --------------------------- Timer ---------------------------
	    if (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame)
	    {
	        // Shown as minutes:seconds, each rounded and padded to two digits; 1 minute and 5.4
	        // seconds shows as 01:05.
	        timerUI.text = _levelSet.minutes.ToString("0#") + ":" + _levelSet.seconds.ToString("0#");

	        if (_levelSet.seconds <= 0f && _levelSet.minutes <= 0f)
	        {
	            timeGo = false;
	            timeOut = true;
                
            }

	        // The warning sound and colour switch on below 11 seconds in the last minute, but the
	        // check for more than 10 seconds runs afterwards, so at 10.5 seconds the sound ends up
	        // off; in effect the warning starts at 10. During a flash the timer colour is left
	        // alone.
	        if (_levelSet.seconds < 11f && _levelSet.seconds > 0f && _levelSet.minutes == 0f)
	        {
	            if (!title)
	            {
	                timerEndsSound.enabled = true;

	                if (!flashTime)
	                {
	                    timerUI.color = timerEndsColor;
                    }
	                
	            }

	        }

	        if (_levelSet.seconds > 10f || _levelSet.minutes > 0)
	        {
	            timerEndsSound.enabled = false;

	            if (!flashTime)
	            {
	                timerUI.color = timerNormalColor;
	            }
	        }

	        if (timeOut)
	        {
	            if (canTimeOut)
	            {
	                // && binds tighter than ||, so this covers every time game and only the box
	                // game without the alternative variant.
	                if (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame && !_levelSet.boxGameAlternativeVariant)
	                {
	                    timeOutText.SetActive(true);

	                    PlaySound.SoundPlay(timeEnd, 0.7f, false, 0f, 50, transform.position);

	                    StartCoroutine(takeTimeOut());

	                    canTimeOut = false;
                    }

	                // In the alternative box variant, running out of time wins the level instead
	                // of losing it.
	                if (_levelSet.type == LevelSettings.ComponentType.boxGame && _levelSet.boxGameAlternativeVariant)
	                {
	                    if (_canWin)
	                    {
	                        PlayerWin();
                            _canWin = false;
	                    }
	                }
	            }
	        }

            if (!timeGo)
	        {
	            timerEndsSound.enabled = false;
	        }

	        if (levelEnd || levelLose)
	        {
                timeGo = false;
	        }
        }
        // ------------------------ Timer ------------------------

        //---------------------- flash effect -------------------------
	    if (flashTime)
	    {
	        // The freeze overlay shows only while play is active.
	        if (!paused && !levelEnd && !levelLose)
	        {
                freezeImage.SetActive(true);
	        }

	        if (paused || levelEnd || levelLose)
	        {
	            freezeImage.SetActive(false);
	        }

	        flashBtn.interactable = false;

	        // The flash lasts flashTimeCount seconds of unpaused, running clock; below 0.1 it
	        // ends, the overlay and timer effect switch off and the duration is refilled, so a
	        // 15-second flash ends after about 14.9 seconds.
	        if (flashTimeCount > 0f)
	        {
	            if (!paused && timeGo)
	            {
                    flashTimeCount -= 1f * Time.deltaTime;
	            }
	        }

	        if (flashTimeCount < 0.1f)
	        {
	            flashTime = false;
                freezeImage.SetActive(false);
                timerUI.GetComponent<UIeffect>().enabled = false;

                flashTimeCount = flashTimeCountOrigin;

            }
	    }
	    else
	    {
            flashBtn.interactable = true;

            _canFlashTime = true;
	    }
        // ================ flash effect ================

    }

    /// <summary>
    /// Counts the level clock down in fixed steps, where Time.deltaTime returns the fixed step.
    /// When seconds reach 0 with minutes left, one minute is taken and 59 is added, so 2 min -0.01
    /// s becomes 1 min 58.99 s. At 0 minutes the count stops at 0 seconds, which Update reads as
    /// time out.
    /// </summary>
    private void FixedUpdate()
    {
        if (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame)
        {
            if (timeGo)
            {
                if (!flashTime)
                {
                    if (!title)
                    {
                        if (_levelSet.seconds <= 0f)
                        {
                            if (_levelSet.minutes > 0f)
                            {
                                _levelSet.minutes--;

                                _levelSet.seconds = _levelSet.seconds + 59f;
                            }
                        }

                        if (_levelSet.seconds > 0f)
                        {
                            _levelSet.seconds -= 1f * Time.deltaTime;


                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes the first car in cars that is still marked usable the camera target; if none is usable
    /// the target does not change.
    /// </summary>
    public void ChangeCarAfterCheckpoint()
    {
        for (int i = 0; i < cars.Length; i++)
        {
            if (cars[i].GetComponent<carController>().canUse)
            {
                _camLook.target = cars[i].transform;
                break;

            }
        }  
    }

    /// <summary>
    /// Ends the level: stops the clock, locks the cars, records which level this is and unlocks the
    /// next one, then banks any stars above the level's saved best.
    /// </summary>
    public void PlayerWin()
    {
        levelEnd = true;

        if (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame)
        {
            timeGo = false;
        }

        // The congratulations panel shows for box games, which includes the alternative variant's
        // time-out win, and when every car is parked.
        if (_levelSet.type == LevelSettings.ComponentType.boxGame || parkedCars == cars.Length)
        {
            congradilations.SetActive(true);

        }
       
        DeactivateAllCars();

        // If several names match, the last one wins; with no match openedLevels[0] keeps its
        // previous value.
        for (int i = 0; i < levelNames.Length; i++)
        {
            if (levelNames[i] == _nameOfLevel)
            {
                openedLevels[0] = i;
            }
        }

        // At index 4, for example, this sets openedLevels[5] to 1; the last level opens nothing.
        if (openedLevels[0] + 1 < openedLevels.Length)
        {
            openedLevels[openedLevels[0] + 1] = 1;
        }

        for (int j = 0; j < openedLevels.Length; j++)
        {
            PlayerPrefs.SetInt("openedLevels_" + j, openedLevels[j]);
        }
    
        // With a best of 1 and 3 stars now, the global total rises by 2 and 3 becomes the best; an
        // equal or lower result saves nothing.
        if (starsCollected > oldStarsCollected)
        {
            PlayerPrefs.SetInt("stars", PlayerPrefs.GetInt("stars") + (starsCollected - oldStarsCollected));

            PlayerPrefs.SetInt("oldStarsCollected:" + _nameOfLevel, starsCollected);
        }

    }

    /// <summary>
    /// Shows the lose screen, locks every car so no further input moves them and stops a running
    /// car-change countdown.
    /// </summary>
    public void PlayerLose()
    {
        t_lose.SetActive(true);

        levelLose = true;

        DeactivateAllCars();

        // Also stops takeTimeOut and any other coroutine started on this component.
        StopAllCoroutines();
    }

    public void Restart()
    {
        paused = false;
        Time.timeScale = _startTimescale;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Pause()
    {
        // The object also carries a Camera; a culling mask of 0 makes it draw no layers while
        // paused, and the menu track replaces the game track.
        GetComponent<Camera>().cullingMask = 0;
        
        musicmenu.SetActive(true);

        music.SetActive(false);

        paused = true;

        timeGo = false;
    }

    public void Resume()
    {
        GetComponent<Camera>().cullingMask = ~0;

        paused = false;

        // After a win, Resume moves on to the next level, but indices 10 and 20 are gates that
        // need starsToOpenBlock1 or starsToOpenBlock2 stars; at index 10 with 20 of 25 stars, the
        // closed-levels window opens instead.
        if (levelEnd)
	    {
            globalStars = PlayerPrefs.GetInt("stars");

            if (openedLevels[0]==10 && globalStars>=starsToOpenBlock1 || openedLevels[0]==20 && globalStars>=starsToOpenBlock2 || (openedLevels[0] != 10) && (openedLevels[0] != 20))
            {
                LevelLoadSet();
            }
            if (openedLevels[0] == 10 && globalStars < starsToOpenBlock1 || openedLevels[0] == 20 && globalStars < starsToOpenBlock2)
            {
                _window = "closedLevels";
            }
        } 

        musicmenu.SetActive(false);
        
	    music.SetActive(true);

	    // The clock restarts only while seconds remain.
	    if (_levelSet.seconds > 0f)
	    {
            timeGo = true;
        }
        
    }

    /// <summary>
    /// Loads the scene after the current one in levelNames, first showing the rewarded ad when an
    /// "AD" object exists; nothing is loaded when the current index is 30.
    /// </summary>
    private void LevelLoadSet()
    {
        
        if (openedLevels[0] != 30)
        {
            for (int i = 0; i < levelNames.Length; i++)
            {
                if (levelNames[i] == SceneManager.GetActiveScene().name)
                {
                    if (i < 30)
                    {
                        if (GameObject.Find("AD"))
                        {
                            Ad.GetComponent<ADBannerFullscreen>().ShotRewardBasedAd();
                        }

                        SceneManager.LoadScene(levelNames[i + 1]);
                        
                    }
                }
            }
        }
    }

    public void ToMainMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void OpenOptions()
    {
        _window = "options";
    }

    /// <summary>
    /// Spends one saved flash and does nothing when none are left; Update and FixedUpdate then hold
    /// the clock until the flash runs out.
    /// </summary>
    public void UseFlash()
    {
        if (PlayerPrefs.GetInt("flash") >0)
	    {
            timerUI.GetComponent<UIeffect>().enabled = true;

            PlayerPrefs.SetInt("flash", PlayerPrefs.GetInt("flash") - 1);

	        flashTime = true;
	    }
        
    }

    public void OpenOptionsHanding()
    {
        _window = "optionsHanding";
    }

    public void OpenLevelSelect()
    {
        _window = "levelSelect";
    }

    public void CloseAllSubmenu()
    {
        _window = string.Empty;

	    // After a win, closing a submenu leaves for the "Menu" scene.
	    if (levelEnd)
	    {
	        SceneManager.LoadScene("Menu");
	    }
    }

    public void ClosedLevels()
    {
        _window = "closedLevels";
    }

    public void Restore()
    {
        leftHandSystem = 1;

        PlayerPrefs.SetInt("leftHandSystem", leftHandSystem);
    }

    /// <summary>
    /// Moves to the next level-select page only as far as earned stars allow: starsToOpenBlock2
    /// reaches the last page, starsToOpenBlock1 stops one page before it, and fewer stars stay put.
    /// Toggling each bar off and on makes its OnDisable and OnEnable run again.
    /// </summary>
    public void NextLevels()
    {
        globalStars = PlayerPrefs.GetInt("stars");

        if (globalStars >= starsToOpenBlock2)
        {
            if (levelsBarNumber < levelsSelectBars.Length-1)
            {
                levelsBarNumber += 1;

                for (int i = 0; i < levelsSelectBars.Length; i++)
                {
                    levelsSelectBars[i].SetActive(false);
                    levelsSelectBars[i].SetActive(true);
                }
            }
        }
        else if (globalStars >= starsToOpenBlock1)
        {
            if (levelsBarNumber < levelsSelectBars.Length-2)
            {
                levelsBarNumber += 1;

                for (int i = 0; i < levelsSelectBars.Length; i++)
                {
                    levelsSelectBars[i].SetActive(false);
                    levelsSelectBars[i].SetActive(true);
                }
            }
        }
    }

    public void LoadLevel()
    {
        SceneManager.LoadScene(levelToOpen);
    }

    public void PreviousLevels()
    {
        // Page 0 is the lower bound; the bars are toggled as in NextLevels.
        if (levelsBarNumber>0)
	    {
	        levelsBarNumber -= 1;

	        for (int i = 0; i < levelsSelectBars.Length; i++)
	        {
	            levelsSelectBars[i].SetActive(false);
	            levelsSelectBars[i].SetActive(true);
	        }
        }
    }

    void DeactivateAllCars()
    {
        for (int i = 0; i < cars.Length; i++)
        {
            // With canUse cleared on every car, ChangeCarAfterCheckpoint finds no new target.
            cars[i].GetComponent<carController>().canUse = false;
        }
    }

    public void changeHanding()
    {
        
    }

    /// <summary>
    /// A 3-2-1 countdown before switching to the next usable car. The level clock is held for its
    /// three seconds and restarted afterwards, unless paused: then Resume restarts it.
    /// </summary>
    public IEnumerator takeTimerChangeCars()
    {
        if (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame)
        {
            timeGo = false;
        }

        PlaySound.SoundPlay(carOff, 0.7f, false, 0f, 50, transform.position);

        changeCarTimerImage.SetActive(true);

        t_changeCarTimer.enabled = true;

        // Each of the three beeps is followed by a one-second wait on scaled time.
        PlaySound.SoundPlay(count321, 1f, false, 0f, 50, transform.position);

        t_changeCarTimer.text = "3";

        yield return new WaitForSeconds(1f);

        PlaySound.SoundPlay(count321, 1f, false, 0f, 50, transform.position);

        t_changeCarTimer.text = "2";

        yield return new WaitForSeconds(1f);

        PlaySound.SoundPlay(count321, 1f, false, 0f, 50, transform.position);

        t_changeCarTimer.text = "1";

        yield return new WaitForSeconds(1f);

        t_changeCarTimer.text = string.Empty;

        // The camera moves to the next usable car only after the countdown ends.
        ChangeCarAfterCheckpoint();

        t_changeCarTimer.enabled = false;

        changeCarTimerImage.SetActive(false);

        if (!paused && (_levelSet.type == LevelSettings.ComponentType.timeGame || _levelSet.type == LevelSettings.ComponentType.boxGame))
        {
            timeGo = true;
        }
    }

    /// <summary>
    /// Update has already cleared timeGo on time-out; this also clears it for time games, locks the
    /// cars and shows the lose screen after three seconds.
    /// </summary>
    IEnumerator takeTimeOut()
    {
        if (_levelSet.type == LevelSettings.ComponentType.timeGame)
        {
            timeGo = false;
        }

        DeactivateAllCars();

        yield return new WaitForSeconds(3f);
        
        t_lose.SetActive(true);
    }

    IEnumerator takeFlashAct()
    {
        yield return new WaitForSeconds(flashTimeCount);
    }
}
