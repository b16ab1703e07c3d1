using UnityEngine;

public class Spring : MonoBehaviour
{
	public float restLength;
	public float currentLength;
	// the step currentLength moves by each Calculate
	public float velocity;
	public float stiffness = 10f;
	// the share of velocity kept each Calculate
	public float damping = 0.8f;

	public void Calculate()
	{
		velocity += (restLength - currentLength) * stiffness * Time.deltaTime;
		velocity *= damping;
		currentLength += velocity;
	}
}
