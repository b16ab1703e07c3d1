/*
 * Shows tournament results for either the player's friends or the global board, and can post the
 * player's placing to a social network. The static fields must be set before the popup is created,
 * since Start reads them once. Start fills the name, score and picture slots, loading each picture
 * through Leaderboard.instance.atlas after showing a loading placeholder. close releases the menu
 * buttons and tells Leaderboard the popup is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentEndPopup : MonoBehaviour {
    /// <summary>
    /// Matched against each entry's rank when sharing.
    /// </summary>
    public static int playerRank;
    public static bool friends;
    public static List<LBPlayer> scoreList;

    public tk2dTextMesh[] nameTexts;
    public tk2dTextMesh[] scoreTexts;

    public LBImageFrame[] images;

    public Transform globalItem;

    // Use this for initialization
    void Start () {
        
        // Friends mode removes the global item and fills up to three rows. Rows past the list
        // length are destroyed, so two entries leave the third row removed.
        if (friends) { // Destroy global
            Destroy(globalItem.gameObject);
            for (int i = 0; i < 3; i++ ) {
                if (i >= scoreList.Count) {
                    Destroy(nameTexts[i].transform.parent.gameObject);
                }
                else {
                    nameTexts[i].text = scoreList[i].name; nameTexts[i].Commit();
                    scoreTexts[i].text = scoreList[i].score.ToString(); scoreTexts[i].Commit();
                    images[i].renderer.material = Leaderboard.instance.atlas.material;
                    images[i].Init(); 
                    images[i].SetUV(Leaderboard.instance.atlas.GetLoadingUV());
                    // The picture shows the loading UV until the atlas calls imageLoaded with the
                    // player's image.
                    Leaderboard.instance.atlas.GetImage(scoreList[i].id, images[i].imageLoaded);
                }
            }
        }
        else { // Destroy friends
            for (int i = 0; i < 3; i++) {                
                Destroy(nameTexts[i].transform.parent.gameObject);
            }
            // Global mode removes the three friend rows and shows only the first list entry, so
            // scoreList must hold at least one.
            tk2dTextMesh tm = globalItem.FindChild("rank").GetComponent<tk2dTextMesh>();
            tm.text = "#" + scoreList[0].rank;
            tm.Commit();
            tm = globalItem.FindChild("name").GetComponent<tk2dTextMesh>();
            tm.text = scoreList[0].name;
            tm.Commit();
            tm = globalItem.FindChild("score").GetComponent<tk2dTextMesh>();
            tm.text = scoreList[0].score.ToString();
            tm.Commit();
            LBImageFrame image = globalItem.FindChild("image").GetComponent<LBImageFrame>();
            image.renderer.material = Leaderboard.instance.atlas.material;
            image.Init(); 
            image.SetUV(Leaderboard.instance.atlas.GetLoadingUV());
            Leaderboard.instance.atlas.GetImage(scoreList[0].id, image .imageLoaded);
        }
	}

    // Update is called once per frame
    void Update () {
	
	}

    void shareOnFacebook() {
        LBPlayer player = null;
        for (int i = 0; i < scoreList.Count; i++) {
            // If several entries share playerRank, the last one wins.
            if (scoreList[i].rank == playerRank) {
                player = scoreList[i];
            }
        }

        
        if (friends) {
            // Friends posts are only made for ranks 1 to 3, each with its own medal text and
            // victory image; other ranks post nothing.
            if (playerRank > 0 && playerRank < 4) {
                string headline = string.Empty;
                string description = string.Empty;
                string imagePath = string.Empty;
                switch (playerRank) {
                    case 1:
                        headline = "I won Gold in BeaverKarts!";
                        description = "With the score of " + player.score + " won the weekly tournament!";
                        imagePath = SocialData.GetVictoryImagePath(1);
                        break;
                    case 2:
                        headline = "I won Silver in BeaverKarts!";
                        description = "With the score of " + player.score + " came second in the weekly tournament!";
                        imagePath = SocialData.GetVictoryImagePath(2);
                        break;
                    case 3:
                        headline = "I won Bronze in BeaverKarts!";
                        description = "With the score of " + player.score + " came third in the weekly tournament!";
                        imagePath = SocialData.GetVictoryImagePath(3);
                        break;
                }
                // The post is a semicolon-separated key;value list: link, name, picture, caption
                // (a single space) and description.
                string postText = "link;" + SocialData.FacebookAppPage + ";name;" + headline + ";picture;" + imagePath + ";caption; ;description;" + description;
                
                FacebookManager.Post(postText);
            }
        }
        else { // Global item
            // Global posts always go out, with SocialData turning the rank into an ordinal and
            // image 0 used.
            string headline = "I came " + SocialData.AddOrdinal(playerRank) + " in BeaverKarts global weekly tournament!";
            string description = "With the score of " + player.score + ". Better luck next week!";
            string imagePath = SocialData.GetVictoryImagePath(0);
            string postText = "link;" + SocialData.FacebookAppPage + ";name;" + headline + ";picture;" + imagePath + ";caption; ;description;" + description;

            FacebookManager.Post(postText);
        }
    }

    void close() {
        MenuHandler.Current.ReleaseButtons();
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so the Leaderboard call after it still
        // runs.
        Leaderboard.instance.HideTournamentEndPopup();                
    }


}
