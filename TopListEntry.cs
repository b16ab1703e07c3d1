/*
 * Fills one leaderboard row with the rank, name and score read from PlayerPrefs by its list index,
 * and starts a challenge race seeded with that index.
 */
using UnityEngine;

public class TopListEntry : MonoBehaviour {

	// Use this for initialization
    public int index;
    ScrollableListItem listItem;
    public tk2dTextMesh rankCaption;
    public tk2dTextMesh nameCaption;
    public tk2dTextMesh scoreCaption;

    public int challengeSeed;
	void Start () {
        listItem = GetComponent<ScrollableListItem>();
        // Content refreshes when the menu opens and every frame while it's visible, but only in
        // the main menu state.
        Menu.OnShow += updateContent;
	}

    void OnDestroy() {
        Menu.OnShow -= updateContent;
    }

    void updateContent() {
        if (Game.CurrentGame.gameState == GameState.Starting) {
            index = listItem.listIndex;

            // Rank is one-based, so index 0 shows #1. Missing keys fall back to a default name and
            // a score of 0.
            rankCaption.text = "#" + (index + 1).ToString();
            if (PlayerPrefs.HasKey("devHighScoreName" + index)) {
                nameCaption.text = PlayerPrefs.GetString("devHighScoreName" + index);
            } else {
                nameCaption.text = "Justin Beaver";
            }
            if (PlayerPrefs.HasKey("devHighScore" + index)) {
                scoreCaption.text = PlayerPrefs.GetInt("devHighScore" + index).ToString();
            } else {
                scoreCaption.text = "0";
            }

            challengeSeed = index;
            rankCaption.Commit();
            nameCaption.Commit();
            scoreCaption.Commit();
        }
    }

    void Update() {        
        if (Menu.IsVisible) {
            updateContent();
        }
		
	}

    void challenge() {
        Level.usePreferredSeed = true;
        // The seed equals the row's index, and the Menu object's startGame begins the race.
        Level.preferredSeed = challengeSeed;
        GameObject.Find("Menu").SendMessage("startGame");
    }
}
