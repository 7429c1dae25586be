/*
 * Subscribes to the max-reached and min-reached events of every bar in bars when Start runs.
 */
using UnityEngine;

public class StepVariationBar : MonoBehaviour {
	
	public VariationBar[] bars;
	
	private int _currentIndex;

	// Use this for initialization
	void Start () {
		
		for(int t=0;t<bars.Length; t++)
		{
			bars[t].onMaxReached.AddListener += OnMaxReached;
			bars[t].onMinReached.AddListener += OnMinReached;
		}
	}
	
	private void OnMinReached(params object[] args)
	{
	}
	
	private void OnMaxReached(params object[] args)
	{
	}
	
}
