/*
 * Shows two leaderboard entries and animates them trading places. Start fills players[0] with the
 * passed entry (item2) and players[1] with the passing one (item1) from the static RankUpData,
 * which must be set before the popup starts. Each slot gets a rank, name, score and picture, and
 * Start then stores the midpoint and half vertical gap of the two slots. Pictures begin with the
 * atlas loading UV and are replaced through the atlas callback. Update then moves both slots along
 * opposite half-ellipses until their heights have swapped.
 */
using UnityEngine;

public class RankUpPopup : MonoBehaviour {

	public static RankUp RankUpData;

	public Transform[] players;

	public float startWait = 0.5f;
	public float swapTime = 1f;
	public float swapYShift = 5f;

	Vector3 center = Vector3.zero;
	float distance;
	float timer = 0f;
	// Use this for initialization
	void Start () {
		if (RankUpData != null) {
			tk2dTextMesh label = players[0].FindChild("rank").GetComponent<tk2dTextMesh>();
			label.text = "#" + RankUpData.item2.rank;
			label.GetComponent<tk2dTextMesh>().Commit();

			label = players[0].FindChild("name").GetComponent<tk2dTextMesh>();
			label.text = RankUpData.item2.name;
			label.GetComponent<tk2dTextMesh>().Commit();
			
			label = players[0].FindChild("score").GetComponent<tk2dTextMesh>();
			label.text = RankUpData.item2.score.ToString();
			label.GetComponent<tk2dTextMesh>().Commit();

			LBImageFrame img = players[0].FindChild("image").GetComponent<LBImageFrame>();
			img.renderer.material = Leaderboard.instance.atlas.material;
			img.Init();
			img.SetUV(Leaderboard.instance.atlas.GetLoadingUV());
			Leaderboard.instance.atlas.GetImage(RankUpData.item2.id, img.imageLoaded);



			label = players[1].FindChild("rank").GetComponent<tk2dTextMesh>();
			label.text = "#" + RankUpData.item1.rank;
			label.GetComponent<tk2dTextMesh>().Commit();
			
			label = players[1].FindChild("name").GetComponent<tk2dTextMesh>();
			label.text = RankUpData.item1.name;
			label.GetComponent<tk2dTextMesh>().Commit();
			
			label = players[1].FindChild("score").GetComponent<tk2dTextMesh>();
			label.text = RankUpData.item1.score.ToString();
			label.GetComponent<tk2dTextMesh>().Commit();

			img = players[1].FindChild("image").GetComponent<LBImageFrame>();
			img.renderer.material = Leaderboard.instance.atlas.material;
			img.Init();
			img.SetUV(Leaderboard.instance.atlas.GetLoadingUV());
			Leaderboard.instance.atlas.GetImage(RankUpData.item1.id, img.imageLoaded);


		}
		// This runs even when RankUpData is null, so the swap animates whatever the slots already
		// show.
		center = players[0].localPosition + (players[1].localPosition-players[0].localPosition)*0.5f;
		distance = (players[1].localPosition.y - players[0].localPosition.y) * 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
		// The swap starts after startWait and lasts swapTime. With the defaults, a timer of 1.0
		// gives an angle of π/2, and the clamp makes the last step land exactly on π even if the
		// timer overshoots.
		if (timer < startWait+swapTime) {
			timer += Menu.DeltaTime;
			if (timer >= startWait) {
				updateAnimation(Mathf.Clamp01((timer-startWait)/swapTime) * Mathf.PI);
			}
		}
	}

	void updateAnimation(float ang) {
		// At angle 0, players[0] sits at center.y - distance, which is its own starting height,
		// and at π it sits at players[1]'s height. Halfway, both share center.y and stand
		// swapYShift to either side (5 each way by default). The x of both slots is reset to
		// center.x, and the 0.05 z split keeps them at different depths.
		float shiftX = Mathf.Abs((Mathf.Sin(ang) * -swapYShift));
		float shiftY = Mathf.Cos(ang) * -distance;
		players[0].localPosition = center + new Vector3(shiftX,shiftY,0.05f);
		players[1].localPosition = center - new Vector3(shiftX,shiftY,0.05f);
	}


	void shareOnFacebook() {
		string caption = RankUpData.item1.name + " just passed " + RankUpData.item2.name + " in BeaverKarts.";
		string content = RankUpData.item2.name + " now needs " + RankUpData.item1.score +" to beat " + RankUpData.item1.name + ". Are you really going to take that?";
		string picture = SocialData.GetPassingImagePath();
		// FacebookManager.Post receives alternating key;value fields. The caption key gets a
		// single space, and "to" targets the passed player's id.
		string pass = "link;"+SocialData.FacebookAppPage+";name;"+caption+";picture;"+picture+";caption; ;description;"+content+";to;"+ RankUpData.item2.id.id;
		FacebookManager.Post(pass);
	}

	void close() {
		MenuHandler.Current.ReleaseButtons();
		Destroy(gameObject);
		Leaderboard.instance.HideRankUpPopup();
	}
}
