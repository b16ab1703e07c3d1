/*
 * Shows the remaining run time as an oil gauge that shrinks, flashes and emits particles when it
 * is topped up. It updates only while a game is being played.
 */
using UnityEngine;

public class OilIndicator : MonoBehaviour {
	public Color flashColor = Color.green;
	
	Quad quad;
	float quadBaseHeight;
	float previousMul = 0;
	public ParticleSystem effectParticles;
	
	void Start() {
		quad = GetComponent<Quad>();
		quadBaseHeight = quad.Height;
	}
	
	float flashTimer;
	float sinTimer;
	
	// Update is called once per frame
	void Update () {
		if (Game.CurrentGame.gameState != GameState.Playing)
			return;
		
		// Fraction of run time left, never below 0.05; a runTimer of 30 with a runTime of 60 gives
		// 0.5.
		float oilMul = Mathf.Clamp
			(1-(Game.CurrentGame.runTimer/Game.CurrentGame.runTime),0.05f, 1);
		quad.Height = Mathf.Lerp(quad.Height, quadBaseHeight * oilMul, 0.25f);
		quad.textureCoordinates[0].y = oilMul;
		quad.textureCoordinates[1].y = oilMul;
		if (effectParticles) {
			effectParticles.transform.localPosition = new Vector3(0,quad.Height,0);
		}
		// A rise since the last frame means oil was added, so the flash runs another half second
		// and 10 particles burst out.
		if (this.previousMul < oilMul) {
			flashTimer += 0.5f;
		}
		
		if (this.previousMul < oilMul && effectParticles) {
			effectParticles.Emit(10);
		}
		
		if (Game.CurrentGame.runTimer < 0 && effectParticles) {
			effectParticles.Emit(1);
		}
		if (flashTimer > 0) {
			flashTimer -= Time.deltaTime;
			if (flashTimer > 0) {
				sinTimer += Time.deltaTime * 10;
				float sin = Mathf.Sin(sinTimer);
				for (int i = 0; i < 4; ++i) {
					quad.cornerColors[i] = flashColor;
				}
			}
		}
		// Corners ease back to white by an eighth each frame, so the flash fades out once it
		// stops.
		for (int i = 0; i < 4; ++i) {
			quad.cornerColors[i] = Color.Lerp(quad.cornerColors[i], Color.white, 0.125f);
		}
		previousMul = oilMul;
	}
}
