/*
 * Fills one goal row. SetData writes the goal's name, XP prize, done mark and icon. Update shows
 * the gold prize as 100 times the XP, for example '+5000' for 50 XP.
 */
using UnityEngine;

public class GoalProgressView : MonoBehaviour
{
    public tk2dSprite goalIcon;
    public tk2dSprite doneIcon;
    public tk2dTextMesh goalNameCaption;
    public tk2dTextMesh prizeCaption;
    public tk2dTextMesh goldPrizeCaption;

    Goal currentGoal;

    public string goldPrizeCaptionPrefix = "+";

    #region API

    /// <summary>
    /// Must run before the first Update, which reads currentGoal.
    /// </summary>
    public void SetData(Goal goal)
    {
        currentGoal = goal;
        goalNameCaption.text = goal.visibleName;
        goalNameCaption.Commit();

        prizeCaption.text = goal.xpValue.ToString();
        prizeCaption.Commit();

        doneIcon.renderer.enabled = !goal.IsActive;
        goalIcon.spriteId = goalIcon.GetSpriteIdByName(goal.iconImageName);
    }

    #endregion

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        goldPrizeCaption.text = goldPrizeCaptionPrefix + 100 * currentGoal.xpValue;
        goldPrizeCaption.Commit();
    }
}
