/*
 * Shows the running stunt combo as score, multiplier and "x" captions while the game is Playing,
 * and hides them in every other state. ScoreCombo and FailCombo only set flags, which Update
 * handles on later Playing frames. A failed combo shatters the score digits outward. A finished
 * combo waits about a second, adds score times multiplier to stuntBonus and sends the digits
 * toward the HUD score. OldUpdate holds a spring-based layout that Update does not call.
 */
using UnityEngine;

public class ComboCounter : MonoBehaviour {
    
    public Transform shatterPrefab;

    public tk2dTextMesh multiplierCaption;
    public tk2dTextMesh scoreCaption;
    public tk2dTextMesh xCaption;
   
    private int currentScoreValue;
    private int totalScoreValue;

    public Spring positionSpring;
    public Spring multiplierScaleSpring;
    public Spring scoreScaleSpring;

    public Color completedColor = Color.green;
    public Color failedColor = Color.red;
    public Color idleColor = Color.white;

    int lastComboValue = 0;
    public float scaleMultiplier = 1f;

    /// <summary>
    /// Set in Start, so the counter that started last is the one reached through instance.
    /// </summary>
    public static ComboCounter instance;
    public Color textColor;
    public float showTotalScoreTimer = 0;

    void Start() {
        instance = this;
        // The springs start collapsed and the "x" caption starts hidden until a combo shows them.
        multiplierScaleSpring.restLength = 0;
        multiplierScaleSpring.currentLength = 0;
        scoreScaleSpring.restLength = 0;
        scoreScaleSpring.currentLength = 0;

        xCaption.scale = Vector3.zero;
        if (Game.CurrentGame.promoMode)
        {
            ScoreTextShatter.Clear();
        }
    }

    void OldUpdate()
    {
        // comboScore is rounded up, so 12.1 becomes 13.
        currentScoreValue = Mathf.CeilToInt(StuntSettings.Instance.comboScore);

      
        if (currentScoreValue > 0)
        {
            // Recomputed only while the score is positive, so the last combo's total survives the
            // score dropping to 0 and is shown by the idle branch below.
            totalScoreValue = currentScoreValue * StuntSettings.Instance.VisualMultiplierValue;
        }
        
        multiplierCaption.text = StuntSettings.Instance.VisualMultiplierValue.ToString();
        multiplierCaption.Commit();

        scoreCaption.text = currentScoreValue.ToString("0");
        // Each frame moves the color one eighth of the way toward textColor.
        scoreCaption.color = Color.Lerp(scoreCaption.color, textColor, 0.125f);
        scoreCaption.Commit();

        if (Game.CurrentGame.gameState == GameState.Starting)
        {
            showTotalScoreTimer = 2;
            positionSpring.restLength = 0;
            scoreScaleSpring.currentLength = 0;
            scoreScaleSpring.restLength = 0;
        }
        if (StuntSettings.IsActive && Game.CurrentGame.gameState != GameState.Starting)
        {

           
            showTotalScoreTimer = 0;
            positionSpring.restLength = 28;
            scoreScaleSpring.restLength = 0.03f;
        }
        else
        {
            scoreScaleSpring.restLength = 0.04f;
            showTotalScoreTimer += Time.deltaTime;

            scoreCaption.text = totalScoreValue.ToString("0");
            scoreCaption.Commit();

            multiplierCaption.text = "1";
            multiplierCaption.Commit();

            if (showTotalScoreTimer > 2)
            {
                positionSpring.restLength = 0;
                textColor = idleColor;
            }
        }

        if (Game.CurrentGame.gameState == GameState.Starting)
        {
            positionSpring.restLength = 0;
            scoreScaleSpring.restLength = 0;
            multiplierScaleSpring.restLength = 0;
        }

        Vector3 pos = transform.localPosition;
        
        
        positionSpring.Calculate();
        multiplierScaleSpring.Calculate();

        // The rest length goes back to 0.025 after each Calculate, while the check below raises it
        // to 0.15 when the multiplier grows. The next Calculate is therefore pulled toward a
        // larger size for one frame, but the clamp caps the drawn scale at 0.04.
        multiplierScaleSpring.restLength = 0.025f;

        scoreScaleSpring.Calculate();
        
        Vector3 scale = multiplierCaption.scale;
        scale.x = Mathf.Clamp(multiplierScaleSpring.currentLength, 0.01f, 0.04f);
        scale.y = Mathf.Clamp(multiplierScaleSpring.currentLength, 0.01f, 0.04f);

        if (StuntSettings.Instance.comboMultiplier > lastComboValue)
        {
            multiplierScaleSpring.restLength = 0.15f;
        }

        multiplierCaption.scale = scale * scaleMultiplier;

        scale = scoreCaption.scale;
        scale.x = scoreScaleSpring.currentLength;
        scale.y = scoreScaleSpring.currentLength;
        scoreCaption.scale = scale * scaleMultiplier;

        // A rest length of 28 places the counter at y = -8 while a combo shows, and a rest length
        // of 0 places it at y = 20.
        pos.y = 20f - positionSpring.currentLength;
        pos.z = -8;
        transform.localPosition = pos;

        lastComboValue = (int)StuntSettings.Instance.comboMultiplier;
    }

    bool comboFailed = false;

    bool comboFinished = false;
    void Update()
    {
        if (Game.CurrentGame.gameState == GameState.Playing)
        {
            // Runs once per FailCombo: the digits shatter, then the captions reset and shrink to
            // zero scale. This flag is checked before comboFinished.
            if (comboFailed == true)
            {
                showTotalScoreTimer -= Time.deltaTime;
            
                shatterText();

                comboFailed = false;
                positionSpring.restLength = 0;
                positionSpring.currentLength = 0;
                positionSpring.Calculate();

                currentScoreValue = 0;
                multiplierCaption.scale = Vector3.zero;
                xCaption.scale = Vector3.zero;
                scoreCaption.scale = Vector3.zero;

                xCaption.Commit();
                multiplierCaption.text = "1";
                multiplierCaption.Commit();
                scoreCaption.color = idleColor;
                scoreCaption.Commit();

                

            }
            else if (comboFinished == true)
            {
                // ScoreCombo set the timer to 1, so this branch waits about one second. During
                // that time the branch below is skipped, so the completed total stays on screen in
                // completedColor.
                showTotalScoreTimer -= Time.deltaTime;
               
                {
                    if (showTotalScoreTimer <= 0)
                    {
                    


                        // Uses the score and the truncated comboMultiplier saved on the last
                        // active frame, not the VisualMultiplierValue shown in the caption.
                        // Example: a score of 40 with a multiplier of 3 adds 120.
                        Game.CurrentGame.scoreCounter.stuntBonus += currentScoreValue * lastComboValue;

                        // Reads scoreCaption.text, so it must run before the text is reset; both
                        // shatter methods clear the text themselves.
                        shatterText_successfulCombo();

                        comboFinished = false;
                        positionSpring.restLength = 0;
                        positionSpring.currentLength = 0;
                        positionSpring.Calculate();

                        currentScoreValue = 0;
                        multiplierCaption.scale = Vector3.zero;
                        xCaption.scale = Vector3.zero;
                        scoreCaption.scale = Vector3.zero;

                        xCaption.Commit();
                        multiplierCaption.text = "1";
                        multiplierCaption.Commit();
                        scoreCaption.color = idleColor;
                        scoreCaption.Commit();
                    }
                }
            }
            else if (StuntSettings.IsActive)
            {
                // While a combo is active, the fixed caption sizes are applied each frame and the
                // score and multiplier are refreshed.
                positionSpring.restLength = 28;
                lastComboValue = (int)StuntSettings.Instance.comboMultiplier;
                scoreCaption.scale = Vector3.one * 0.06f;
                multiplierCaption.scale = Vector3.one * 0.0325f;
                xCaption.scale = Vector3.one * 0.045f;
                xCaption.Commit();
                currentScoreValue = Mathf.CeilToInt(StuntSettings.Instance.comboScore);
                scoreCaption.text = currentScoreValue.ToString("0");
                scoreCaption.Commit();

                multiplierCaption.text = StuntSettings.Instance.VisualMultiplierValue.ToString();
                multiplierCaption.Commit();

            }
            else
            {
                multiplierCaption.scale = Vector3.zero;
                scoreCaption.scale = Vector3.zero;
                xCaption.scale = Vector3.zero;

               
            }
           
        }
        else if (Game.CurrentGame.gameState == GameState.Starting)
        {
            currentScoreValue = 0;
            multiplierCaption.scale = Vector3.zero;
            scoreCaption.scale = Vector3.zero;
            xCaption.scale = Vector3.zero;

            multiplierCaption.Commit();
            scoreCaption.Commit();
            xCaption.Commit();
        }
        else
        {
            multiplierCaption.scale = Vector3.zero;
            scoreCaption.scale = Vector3.zero;
            xCaption.scale = Vector3.zero;

            multiplierCaption.Commit();
            scoreCaption.Commit();
            xCaption.Commit();
        }
    }

    public void ScoreCombo()
    {
        // The guard keeps repeated calls during the wait from restarting the timer. Example: a
        // score of 40 with a visual multiplier of 3 shows "120".
        if (!comboFinished)
        {
            Debug.Log("Combo done!");
            comboFinished = true;
            showTotalScoreTimer = 1;
            scoreCaption.text = (currentScoreValue * StuntSettings.Instance.VisualMultiplierValue).ToString("0");
            scoreCaption.color = completedColor;
            scoreCaption.Commit();
            multiplierCaption.text = "1";
            multiplierCaption.Commit();
        }
    }

    public void FailCombo()
    {
        // Has no guard, and Update checks this flag before comboFinished.
        comboFailed = true;
        showTotalScoreTimer = 1;
    }

    void shatterText()
    {
        for (int i = 0; i < scoreCaption.text.Length; i++)
        {
           
            // Each character becomes its own piece. Create may return null, in which case a piece
            // is made from the prefab and given the same data.
            ScoreTextShatter shatter = ScoreTextShatter.Create(scoreCaption.transform.position, scoreCaption.text[i], scoreCaption.scale, true);
            
            if (null == shatter)
            {
                shatter = ((Transform)Instantiate(shatterPrefab)).GetComponent<ScoreTextShatter>();
                shatter.SetData(scoreCaption.transform.position, scoreCaption.text[i], scoreCaption.scale, true);
            }
            // The integer overload of Random.Range excludes its maximum, so x velocity falls in
            // -100..99 and the x offset in -2..1. The z offset of -8 puts the piece in front.
            shatter.velocity = new Vector3(Random.Range(-100, 100), Random.Range(-10, 100), 0);
            shatter.transform.position += new Vector3(Random.Range(-2, 2), Random.Range(-0.2f, 0.2f), -8);

        }
        scoreCaption.text = string.Empty;
        scoreCaption.Commit();

      
    }

    void shatterText_successfulCombo()
    {
        for (int i = 0; i < scoreCaption.text.Length; i++)
        {

            ScoreTextShatter shatter = ScoreTextShatter.Create(scoreCaption.transform.position, scoreCaption.text[i], scoreCaption.scale, false);

            if (null == shatter)
            {
                shatter = ((Transform)Instantiate(shatterPrefab)).GetComponent<ScoreTextShatter>();
                shatter.SetData(scoreCaption.transform.position, scoreCaption.text[i], scoreCaption.scale, false);
            }
            // Pieces are staggered by 0.025 s each, so the fourth character (i = 3) waits 0.075 s
            // before heading to the HUD score caption.
            shatter.freezeTimer = i * 0.025f;
            shatter.targetPosition = HudController.Instance.scoreCounterCaption.transform;
            shatter.transform.position += new Vector3(Random.Range(-2, 2), Random.Range(-0.2f, 0.2f), 0);

           
            // Colored Color.green regardless of completedColor.
            shatter.SetColor(Color.green);

        }
        scoreCaption.text = string.Empty;
        scoreCaption.Commit();


    }
}
