/*
 * Singleton root that owns the input, screen and preference helpers, collects child view
 * controllers and shows one at a time, and stays hidden until the user draws a circular gesture.
 * Init runs once, from Start or the Instance getter, registering the first object and destroying
 * later duplicates. While nothing is shown, Update checks the gesture every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DSys : MonoBehaviour {

	public const int TextureWidth = 512;
	public const int TextureHeight = 512;
	const float segment = Mathf.PI * 0.25f;

	/// <summary>
	/// Steps needed in each code block; a step is an eighth of a turn, and each block must turn the
	/// opposite way from the previous one.
	/// </summary>
	public int[] showCode = new int[] {3, 1, 7};

	private DInput input_;
	private DScreen screen_;
	private DPref pref_;

	private bool init;
	private bool visible;

	public Texture2D texture;
	private Material material;
	
	public DViewController mainView;
	private DViewController currentView;

	private List<DViewController> views;

	static private DSys instance = null;
	public static T InstanceFromParent<T>(Transform parent) where T : Component {
		if (null == parent) {
			return null;
		}
		if (null != parent.GetComponent<T>()) {
			return parent.GetComponent<T>();
		}
		return InstanceFromParent<T>(parent.parent);
	}

	public static bool EditMode {
		get {
			return Application.isEditor && !Application.isPlaying;
		}
	}

	public static bool IsEditor {
		get {
			return Application.isEditor;
		}
	}

	public static string DataPath {
		get {
			return Application.dataPath;
		}
	}

	public static string RootPath {
		get {
			return DataPath;
		}
	}

	public static string DocumentPath {
		get {
			return Application.persistentDataPath;
		}
	}

	public static string CachePath {
		get {
			return Application.persistentDataPath;
		}
	}

	public static string TempPath {
		get {
			return Application.temporaryCachePath;
		}
	}

	/// <summary>
	/// Finds the scene object named DSys and initializes it on first access, so callers can use it
	/// before its Start has run.
	/// </summary>
	public static DSys Instance {
		get {
			if (instance == null) {
				GameObject.Find ("DSys").GetComponent<DSys> ().Init ();
			}
			return instance;
		}
	}

	public DInput input {
		get {
			return input_;
		}
	}

	public DScreen screen {
		get {
			return screen_;
		}
	}

	public DPref pref {
		get {
			return pref_;
		}
	}

	public void Init() {
		if (init) {
			return;
		}
		init = true;

		// The init flag is set first, so a duplicate that destroys itself does not come back
		// through here.
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		
		DontDestroyOnLoad (this);

		input_ = new DInput (this);
		screen_ = new DScreen (this);
		pref_ = new DPref ("dsys/dsys_pref.txt");

		// The unlocked state is kept in preferences; once it is set, one full turn is enough to
		// show.
		unlocked = pref.GetBool ("unlocked", false);

		views = new List<DViewController> ();
		foreach (Transform t in transform) {
			if (t.GetComponent<DViewController>() != null) {
				views.Add(t.GetComponent<DViewController>());
			}
		}
		
		for (int i = 0; i < views.Count; ++i) {
			views[i].OnLoad();
		}

		DLog.LogW ("///////// - DSYS ACTIVE - //////////");
	}

	void Start () {
		Init ();
	}
	
	void Update () {
		UpdateShowCheck ();
	}

	public void Show() {
		visible = true;
		if (currentView == null) {
			currentView = mainView;
		}
		if (currentView != null) {
			currentView.Show();
		}
	}
	
	public void Hide() {
		visible = false;
		if (currentView != null) {
			currentView.Hide();
		}
	}

	public Material Material {
		get {
			if (material == null) {
				material = new Material(Shader.Find ("Mobile/Particles/Alpha Blended"));
				material.mainTexture = texture;
			}
			return material;
		}
	}

	/// <summary>
	/// Matches view object names without regard to case; an unknown name leaves the current view
	/// showing.
	/// </summary>
	public void ShowView(string viewName) {
		for (int i = 0; i < views.Count; ++i) {
			if (views[i].name.ToLower().Equals(viewName.ToLower())) {
				if (currentView != null) {
					currentView.Hide();
				}
				currentView = views[i];
				currentView.Show();
				break;
			}
		}
	}

	public void Lock() {
		Hide ();
		unlocked = false;
		pref.SetBool ("unlocked", unlocked);
	}

	public void Unlock() {
		unlocked = true;
		pref.SetBool ("unlocked", unlocked);
	}

	bool mouseDown;
	Vector2 mouseCenter;

	bool unlocking;
	int direction;
	float torque;

	bool unlocked;
	int codeBlock;
	int target;
	int progress;

	private float prevAng;

	void UpdateShowCheck () {
		if (visible) {
			return;
		}

		Vector2 mousePosition = input.SPosition;

		// Each new press resets the gesture and restarts the code from its first block.
		if (input.WasUp) {
			mouseCenter = mousePosition;
			mouseDown = true;
			
			unlocking = false;
			direction = 0;
			torque = 0;
			prevAng = 0;
			
			progress = 0;
			codeBlock = 0;
			target = showCode [0];
		}
		
		if (mouseDown) {
			if (input.IsDown) {		
				if (!unlocking) {
					Vector2 diff = mousePosition - mouseCenter;
					// Tracking starts only once the pointer is more than 100 units from the press
					// point, and the angle at that moment becomes the reference.
					if (diff.magnitude > 100) {
						prevAng = Mathf.Atan2(diff.y, diff.x);
						DLog.Log("Unlocking");
						unlocking = true;
					}
				} else {
					Vector2 diff = mousePosition - mouseCenter;
					float angle = Mathf.Atan2(diff.y, diff.x);
					float oldAngle = prevAng;
					prevAng = angle;
					
					// Wraps each angle change into -π..π before adding it, so crossing the ±π line
					// counts as a small turn: from 3.0 to -3.0 radians, the raw change of -6.0
					// becomes about +0.28.
					torque += Mathf.Repeat(angle - oldAngle + Mathf.PI, 2 * Mathf.PI ) - Mathf.PI;
					
					if (unlocked) {
						if (Mathf.Abs(torque) > 2 * Mathf.PI) {
							Show();
						}
					} else {
						// Each eighth of a turn is one step: the first step fixes the direction, a
						// step the other way ends the gesture, and torque restarts after every
						// step. With {3, 1, 7} that is three steps one way, one back, then seven
						// the first way.
						if (Mathf.Abs(torque) >= segment) {
							int dir = (int)Mathf.Sign(torque);
							
							if (direction == 0) {
								direction = dir;
							}
							
							if (dir * direction > 0) {
								++progress;
								
								if (progress == target) {
									DLog.Log("Click");
									
									progress = 0;
									direction *= -1;
									++codeBlock;
									if (codeBlock < showCode.Length) {
										target = showCode [codeBlock];
									} else {
										DLog.Log("Unlocked");
										Show ();
										mouseDown = false;
										Unlock();
									}
								}
							} else {
								DLog.Log("Lock");
								mouseDown = false;
							}
							
							torque = 0;
						}
					}
				}
			} else {
				mouseDown = false;
			}
		}
	}
}
