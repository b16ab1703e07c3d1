/*
 * A MonoBehaviour whose Start and Update contain no statements.
 */
using UnityEngine;

public class Dimage : MonoBehaviour
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
