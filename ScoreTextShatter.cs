/*
 * Pooled single-character score effect. SetData activates an instance as a child of the main
 * camera. Simulate then either flings and spins it while it fades red (failed), or waits out
 * freezeTimer and pulls it toward targetPosition while it fades green. When its lifetime ends,
 * Simulate unparents it and enqueues it in the static pool. Create only reuses queued instances
 * and returns null when the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreTextShatter : MonoBehaviour {
	private static Queue<ScoreTextShatter> pool;

	public tk2dTextMesh text;
	public Transform targetPosition;

	public Vector3 velocity;

	private bool isActive = false;
	private bool isFailed = false;

	public float freezeTimer;
	public float rotation=0f;

	float lifeTime;

	public static ScoreTextShatter Create(Vector3 position, char character, Vector3 textScale, bool failed) {
		if (pool == null) {
			pool = new Queue<ScoreTextShatter>();
		}

		ScoreTextShatter instance = null;

		if (pool.Count > 0) {
			instance = pool.Dequeue();
			instance.SetData(position,character,textScale,failed);
		}

		return instance;
	}

	public static void Clear() {
		if (pool == null) {
			pool = new Queue<ScoreTextShatter>();
		}
		pool.Clear();
	} 


	public void SetData(Vector3 position, char character, Vector3 scale, bool failed) {
		if (!gameObject){
			return;
		}
		transform.parent = Camera.main.transform;
		transform.rotation = Quaternion.identity;
		SetColor(Color.white);
		transform.position = position;
		text.text = character.ToString();
		text.scale = scale;
		text.Commit();
		transform.rotation = Quaternion.identity;
		isActive = true;
		isFailed = failed;
		lifeTime = 1.0f;
		rotation = 0f;
		text.renderer.enabled = true;
		if (failed) {
			// Random.Range with ints gives -45 to 44. Simulate applies ten times that many degrees
			// per second, so 30 spins at 300°/s.
			rotation = Random.Range(-45,45);
		}
	}

	// Use this for initialization
	void Start () {
		if (pool == null) {
			pool = new Queue<ScoreTextShatter>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// A crash zeroes the lifetime, so active pieces are pooled on the next Simulate. While
		// time is frozen they still run in the Starting state using Menu.DeltaTime.
		if (Game.CurrentGame.gameState ==  GameState.Crashed) {
			lifeTime = 0f;
		}
		if (Time.timeScale > 0f) {
			Simulate(Time.deltaTime);
		} else if (Game.CurrentGame.gameState == GameState.Starting) {
			Simulate(Menu.DeltaTime);
		}
	}

	public void Simulate(float dt) {
		// Returning here hides an expired instance and keeps it from being enqueued more than once
		// per activation.
		if (!isActive) {
			if (text.renderer.enabled) {
				text.renderer.enabled = false;
			}
			return;
		}
		if (isFailed) {
			lifeTime -= dt;
			text.transform.Rotate(new Vector3(0,0,rotation*10f*dt));
			transform.localPosition += velocity * dt;
			// Damping and the -10 downward push are applied once per call and are not scaled by
			// dt.
			velocity *= 0.95f;
			velocity += new Vector3(0f, -10f, 0f);
			SetColor(new Color(1f,0f,0f,Mathf.Clamp(lifeTime,0f,1f)));
		} else {
			if (freezeTimer <= 0f) {
				lifeTime -= dt;
				SetColor(new Color(0f,1f,0f,Mathf.Clamp(lifeTime,0f,1f)));
				// The piece moves an eighth of the remaining distance each call, and its life ends
				// once it is within 6 units of the point, so the fade rarely finishes on its own.
				transform.position = Vector3.Lerp(transform.position, targetPosition.position + new Vector3(1f,-6f,0f), 0.125f);
				if ((transform.position - (targetPosition.position+new Vector3(1f,-6f,0f))).magnitude < 6f) {
					lifeTime = 0f;
				}
			} else {
				freezeTimer -= dt;
			}
		}
		if (lifeTime <= 0f) {
			transform.parent = null;
			isActive = false;
			pool.Enqueue(this);
		}
	}

	public void SetColor(Color c) {
		text.color = c;
		text.Commit();
	}
}
