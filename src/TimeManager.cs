using UnityEngine;

/// <summary>
/// The game's frame time, zero while paused. prevDeltaTime keeps the last one that was not zero,
/// so a division by the frame time stays defined during a pause.
/// </summary>
public class TimeManager : MonoBehaviour
{
	public static float deltaTime;
	public static float prevDeltaTime;
	
	void Update()
	{
		deltaTime = Time.deltaTime;
		
		if(deltaTime != 0)
		{
			prevDeltaTime = deltaTime;
		}
	}
}
