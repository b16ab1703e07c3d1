/*
 * Keeps its child renderers hidden until a play count reaches playsNeededUntilVisible, and from
 * then on a click opens url. Each assignment to Plays stores the count in PlayerPrefs and updates
 * whether the renderers are shown.
 */
using UnityEngine;

public class CrossPromoButton : MonoBehaviour {



    public ButtonController button;
    public int playsNeededUntilVisible = 15;
    int currentPlayCount;

    bool isEnabled = false;

    public string url = "http://www.crosspromo.example";
	// Use this for initialization
	void Start () {
        // With the default threshold of 15, a count of 14 keeps the renderers hidden; a later
        // assignment of 15 or more shows them.
        Plays = 14; 

        button.OnClicked += OpenURL;
	}//end start

    void OpenURL(ButtonController sender)
    {
        // The check makes clicks on the hidden button do nothing.
        if (currentPlayCount >= playsNeededUntilVisible)
        {
            Application.OpenURL(url);
        }
    }//end OpenURL

    public int Plays
    {
        get
        {
            return currentPlayCount;
        }
        set
        {
            currentPlayCount = value;
            Debug.Log("Cross promo play count is " + currentPlayCount);

            PlayerPrefs.SetInt("crosspromo_button_plays", currentPlayCount);

            // Once shown, the renderers are never hidden again, even if the count drops below the
            // threshold.
            if (currentPlayCount >= playsNeededUntilVisible && !isEnabled)
            {
                isEnabled = true;
                Debug.Log("Enabling cross promo button..");

                foreach (Renderer childRenderer in GetComponentsInChildren<Renderer>())
                {
                    childRenderer.enabled = true;
                }
            }
            else
            {
                if (!isEnabled)
                {
                    foreach (Renderer childRenderer in GetComponentsInChildren<Renderer>())
                    {
                        childRenderer.enabled = false;
                    }
                }
            }
        }
    }//end Plays

	// Update is called once per frame
	void Update () {
	
	}
}//end class
