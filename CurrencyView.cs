/*
 * Shows the player's soft or hard currency count, gives it a spring "pop" whenever PlayerData
 * reports that this currency was added, and opens the matching shop when its child button is
 * clicked. The pop is a damped spring on a static scale per currency type, so every view of one
 * type shares one scale value.
 */
using UnityEngine;

public class CurrencyView : MonoBehaviour
{
	public enum CurrencyType
	{
		SoftCurrency,
		HardCurrency,
	}
	
	public CurrencyType currencyType;
	public tk2dTextMesh text;
	
	/// <summary>
	/// Each frame the spring velocity is multiplied by this, so about a fifth of it is lost per
	/// frame.
	/// </summary>
	float scaleFriction = 0.8f;
	
	float scaleVelocity_sc;
	float scaleVelocity_hc;
	float baseScale;
	
	/// <summary>
	/// These are static and start at zero, so the text springs up from zero to baseScale at first.
	/// </summary>
	static float currentScale_sc;
	static float currentScale_hc;
	
	// Use this for initialization
	void Start ()
	{
		ButtonController button = GetComponentInChildren<ButtonController>();
		button.OnClicked += increaseCurrency;
		baseScale = text.scale.x;
		
		switch (currencyType)
		{
			case CurrencyType.SoftCurrency:
				PlayerData.onSCAdded += onIncrease;
				break;
			case CurrencyType.HardCurrency:
				PlayerData.onHCAdded += onIncrease;
				break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Scale and text are written only in these three states; in other states the spring still
		// runs but the text keeps its last look.
		if(Game.CurrentGame.gameState == GameState.Starting || Game.CurrentGame.gameState == GameState.Paused || Game.CurrentGame.gameState == GameState.Crashed)
		{
			switch (currencyType)
			{
				case CurrencyType.SoftCurrency:
					text.scale = Vector3.one * currentScale_sc;
					text.text = PlayerData.current.softCurrency.ToString();
					break;
				case CurrencyType.HardCurrency:
					text.scale = Vector3.one * currentScale_hc;
					text.text = PlayerData.current.hardCurrency.ToString();
					break;
			}
			text.Commit();
		}
		
		// Spring step: displacement feeds velocity, velocity moves the scale over the larger of
		// the two frame deltas, then friction damps it. With baseScale 1 after a pop to 1.5,
		// displacement is -0.5, so velocity becomes -0.5 and the scale drops back toward 1.
		var displacement = baseScale - currentScale_sc;
		scaleVelocity_sc += displacement;
    	currentScale_sc += scaleVelocity_sc * Mathf.Max(Menu.DeltaTime, Time.deltaTime);
    	scaleVelocity_sc *= scaleFriction;
		
		displacement = baseScale - currentScale_hc;
		scaleVelocity_hc += displacement;
    	currentScale_hc += scaleVelocity_hc * Mathf.Max(Menu.DeltaTime, Time.deltaTime);
    	scaleVelocity_hc *= scaleFriction;
	}
	
	void OnDestroy ()
	{
		// Both handlers are removed because only one of them was added, and removing a delegate
		// that was never added changes nothing.
		PlayerData.onSCAdded -= onIncrease;
		PlayerData.onHCAdded -= onIncrease;
	}
	
	void onIncrease()
	{
		switch (currencyType)
		{
			case CurrencyType.SoftCurrency:
				// A pop sets the scale to 1.5 times baseScale, and the spring in Update pulls it
				// back.
				currentScale_sc = baseScale * 1.5f;
				break;
			case CurrencyType.HardCurrency:
				currentScale_hc = baseScale * 1.5f;
				break;
		}
	}
	
	void increaseCurrency(ButtonController sender)
	{
		switch (currencyType)
		{
			case CurrencyType.HardCurrency:
				MenuHandler.Current.ShowHCShop();
				break;
			case CurrencyType.SoftCurrency:
				MenuHandler.Current.ShowSCShop();
				break;
		}
	}
}
