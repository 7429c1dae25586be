/// <summary>
/// A tiled bar that tells its listeners when it reaches full or empty.
/// </summary>
public class VariationBar : SimpleTiledBar
{
	public MyEventDispatcher onMaxReached = new MyEventDispatcher();
	public MyEventDispatcher onMinReached = new MyEventDispatcher();
	
	public override void SetPercent(float percent)
	{
		base.SetPercent(percent);
		
		if(percent >= 1f)
		{
			onMaxReached.Dispatch(this);
		}
		else if(percent <= 0f)
		{
			onMinReached.Dispatch(this);
		}
	}
}
