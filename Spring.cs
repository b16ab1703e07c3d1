using UnityEngine;

public class Spring : MonoBehaviour
{
	public float restLength;
	public float currentLength;
	// the step currentLength moves by each Calculate
	public float velocity;
	public float stiffness = 0.3f;
	// the share of velocity kept each Calculate
	public float damping = 0.8f;

	public void Calculate()
	{
		velocity += (restLength - currentLength) * stiffness;
		velocity *= damping;
		currentLength += velocity;
	}
}
