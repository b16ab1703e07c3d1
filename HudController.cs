/*
 * Runs the in-game HUD. Each frame it shows or hides the clock, the oil indicator and the score
 * and coin captions to match the game state, rebuilds caption text when scoreChanged or
 * coinsChanged is set, and eases the score caption's colour and scale. When a run crashes, it
 * waits just over 0.1 seconds, submits one ScoreData, and stops recording half a second later. The
 * crashed popup opens when the leaderboard's RankUpPopupClosed fires, or straight away in promo
 * mode. Near the end of the run timer, the clock and oil indicator blink.
 */
using UnityEngine;

using AppInfo;

public class HudController : MonoBehaviour
{
    public Transform endGamePopupPrefab;
    public Transform endGamePopup;

    public tk2dTextMesh scoreCounterCaption, coinCounterCaption;

    public OilIndicator oilFillIndicator;
    public tk2dSprite clockSprite;
    public ScoreCounter scoreCounter;
    public Game gameController;

    public Spring scoreCounterScaleSpring;

    int baseScore, stuntScore, totalScore;
    int coins;

    bool endGamePopupOpened = false;
    float endGamePopupTimer;

    float everyplayStopTimer = 0;
    public bool scoreChanged = false;
    public bool coinsChanged = false;
    Renderer coinRenderer;

    /// <summary>
    /// Set in Awake, so other components can reach the HUD from their Start.
    /// </summary>
    public static HudController Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Only outside promo mode does the crashed popup wait for the leaderboard. OnDestroy
        // removes the handler either way, which has no effect if it was never added.
        if (!Game.CurrentGame.promoMode)
        {
            Leaderboard.RankUpPopupClosed += showCrashedPopup;
        }

        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>();

        // With the spring at zero, the score caption starts at the 0.01 minimum of the scale clamp
        // below.
        scoreCounterScaleSpring.restLength = 0;
        scoreCounterScaleSpring.currentLength = 0;

        coinRenderer = coinCounterCaption.GetComponentInChildren<tk2dSprite>().renderer;
    }

    void OnDestroy()
    {
        Leaderboard.RankUpPopupClosed -= showCrashedPopup;
    }
    public float scoreCaptionScale = 0.05f;
    public float scoreCaptionHighlightScale = 0.06f;
    public Color scoreAddedColor = Color.green;
    public Color idleColor = Color.white;
    void Update()
    {
        if (null != scoreCounter)
        {
            // Links the score counter back to this HUD every frame, so a counter assigned at
            // runtime is linked as well.
            scoreCounter.hudController = this;
        }

        scoreCounterScaleSpring.Calculate();

        // Hidden every frame and shown again only in the Playing case, so any other state leaves
        // it hidden.
        oilFillIndicator.renderer.enabled = false;
        // The coin caption copies the score caption's visibility before the switch updates it, so
        // it follows one frame behind.
        coinCounterCaption.renderer.enabled = scoreCounterCaption.renderer.enabled;
        coinRenderer.enabled = coinCounterCaption.renderer.enabled;

        switch (gameController.gameState)
        {
            case GameState.Playing:

                clockSprite.renderer.enabled = true;
                scoreCounterCaption.renderer.enabled = true;
                oilFillIndicator.renderer.enabled = true;

                endGamePopupTimer = 0;
                endGamePopupOpened = false;
                break;
            case GameState.Starting:

                clockSprite.renderer.enabled = false;
                scoreCounterCaption.renderer.enabled = false;
                oilFillIndicator.renderer.enabled = false;

                break;
            case GameState.Crashed:
                // Counts down the delay set at submission and stops recording when it runs out.
                if (everyplayStopTimer > 0)
                {
                    everyplayStopTimer -= Menu.DeltaTime;
                    if (everyplayStopTimer <= 0)
                    {
                        EveryplayManager.StopRec();
                    }
                }
                clockSprite.renderer.enabled = false;
                scoreCounterCaption.renderer.enabled = false;
                oilFillIndicator.renderer.enabled = false;

                // Submits once per crash. endGamePopupOpened blocks repeats until Playing resets
                // it, and the timer holds back the submission until it passes 0.1 seconds.
                if (!endGamePopupOpened)
                {
                    totalScore = baseScore + stuntScore;
                    coins = scoreCounter.coins;

                    if (endGamePopupTimer > 0.1f)
                    {
                        endGamePopupOpened = true;

                        ScoreData nextScore = new ScoreData();
                        nextScore.score = (int)scoreCounter.score;
                        nextScore.seed = Level.Current.seed;
                        nextScore.kart = (byte)PlayerData.current.EquippedItems[0];
                        nextScore.wheels = (byte)PlayerData.current.EquippedItems[1];
                        nextScore.hat = (byte)PlayerData.current.EquippedItems[2];
                        nextScore.accessory = (byte)PlayerData.current.EquippedItems[3];
                        nextScore.SetPowerUps(Game.CurrentGame.UsedPowerUps);

                        // Outside promo mode, the crashed popup waits for the RankUpPopupClosed
                        // handler added in Start. In promo mode it opens at once.
                        if (!Game.CurrentGame.promoMode)
                            Leaderboard.instance.UpdateScore(nextScore);
                        else
                            showCrashedPopup();

                        EveryplayManager.SetMetadata(nextScore.score);
                        everyplayStopTimer = 0.5f;

                        RatingManager.DoEvent();
                    }
                    else
                    {
                        endGamePopupTimer += Menu.DeltaTime;
                    }
                }


                break;
        }

        // Moves the colour an eighth of the way back to idleColor each frame, so a highlight fades
        // out.
        scoreCounterCaption.color = Color.Lerp(scoreCounterCaption.color, idleColor, 0.125f);

        UpdateFlashingTimeIcon();

        // The spring drives the caption scale, held between 0.01 and scoreCaptionHighlightScale.
        scoreCounterCaption.scale = Vector3.one * Mathf.Clamp(scoreCounterScaleSpring.currentLength, 0.01f, scoreCaptionHighlightScale);

        switch (gameController.gameState)
        {
            case GameState.Playing:

                // Text is rebuilt only when a flag asks for it, and the flag is cleared
                // afterwards.
                if (scoreChanged == true)
                {
                    scoreCounterCaption.text = scoreCounter.score.ToString("0");
                    scoreChanged = false;
                }

                if (coinsChanged == true)
                {
                    coinCounterCaption.text = scoreCounter.coins.ToString("0");
                    coinCounterCaption.Commit();
                    coinsChanged = false;
                }

                break;
            case GameState.Starting:

                if (coinCounterCaption && scoreCounter)
                {
                    coinCounterCaption.text = scoreCounter.coins.ToString("0");
                    coinCounterCaption.Commit();
                }
                scoreCounterCaption.text = "0";
                scoreCounterCaption.Commit();

                break;
            // After a crash, the score caption shows 0 and the coin caption shows the coin total
            // captured while the crash was processed.
            default:
                if (scoreChanged == true)
                {
                    scoreCounterCaption.text = "0";
                    scoreCounterCaption.Commit();
                    scoreChanged = false;
                }

                if (coinsChanged == true)
                {
                    coinCounterCaption.text = coins.ToString(string.Empty);
                    coinCounterCaption.Commit();
                    coinsChanged = false;
                }
                break;
        }
        // Committed every frame, because colour and scale change every frame.
        scoreCounterCaption.Commit();
    }
    /// <summary>
    /// Places the popup under the Menu object, which must exist, and keeps a reference to it in
    /// endGamePopup.
    /// </summary>
    private void showCrashedPopup()
    {
        Transform popup = (Transform)Instantiate(endGamePopupPrefab);
        popup.parent = GameObject.Find("Menu").transform;
        popup.localPosition = new Vector3(0, 0, -8);
        endGamePopup = popup;
    }

    public float flashAlpha = 0.5f, flashTimeThreshold = 10;
    public float timeIconFlashingFrequency = 2;
    float timeIconFlashTimer;
    /// <summary>
    /// Once runTimer reaches runTime, hides both icons and restores full alpha. Within the last
    /// flashTimeThreshold seconds, it toggles their alpha every 1/timeIconFlashingFrequency
    /// seconds, which is 0.5 seconds at the default of 2.
    /// </summary>
    void UpdateFlashingTimeIcon()
    {
        if (Game.CurrentGame.runTimer >= Game.CurrentGame.runTime)
        {
            clockSprite.renderer.enabled = false;
            oilFillIndicator.renderer.enabled = false;

            Color col = clockSprite.color;
            col.a = 1.0f;
            clockSprite.color = col;

            // we need this quad to show each corner color seperately
            //for this reason we cant use color[]
            for (int i = 0; i < 4; i++)
            {
                Quad q = oilFillIndicator.GetComponent<Quad>();
                col = q.cornerColors[i];
                col.a = 1;
                q.cornerColors[i] = col;
            }
        }
        else if (Game.CurrentGame.runTimer > Game.CurrentGame.runTime - flashTimeThreshold)
        {
            timeIconFlashTimer -= Time.deltaTime;

            if (timeIconFlashTimer <= 0)
            {
                timeIconFlashTimer = 1 / timeIconFlashingFrequency;
                Color col = clockSprite.color;
                // An alpha above flashAlpha drops to flashAlpha, and any other alpha goes to 1, so
                // successive ticks alternate.
                col.a = col.a > flashAlpha ? flashAlpha : 1;
                clockSprite.color = col;

                //we need this quad to show each corner color seperately
                //for this reason we cant use color[]
                for (int i = 0; i < 4; i++)
                {
                    Quad q = oilFillIndicator.GetComponent<Quad>();
                    col = q.cornerColors[i];
                    col.a = col.a > flashAlpha ? flashAlpha : 1;
                    q.cornerColors[i] = col;
                }
            }
        }
    }
}
