using UnityEngine;

/// <summary>
/// A scale of one colour: step i keeps the colour's hue and saturation and takes its value from
/// minV at 0 to maxV at steps - 1.
/// </summary>
public class HSVScale
{
	private int _steps;
	private float _minV;
	private float _maxV;
	
	public HSVScale(int steps, float minV, float maxV)
	{
		_steps = steps;
		_minV = minV;
		_maxV = maxV;
	}
	
	public Color getColor(Color c, int i)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		float delta = max - min;
		float h = 0f;
		
		if(delta > 0f)
		{
			if(max == c.r)
				h = (c.g - c.b) / delta;
			else if(max == c.g)
				h = 2f + (c.b - c.r) / delta;
			else
				h = 4f + (c.r - c.g) / delta;
		}
		
		float s = max > 0f ? delta / max : 0f;
		float v = _steps > 1 ? _minV + (_maxV - _minV) * i / (_steps - 1) : _minV;
		
		// Back to RGB from the hue sector, 0 to 6.
		h = (h + 6f) % 6f;
		int sector = (int)h;
		float f = h - sector;
		float p = v * (1f - s);
		float q = v * (1f - s * f);
		float t = v * (1f - s * (1f - f));
		
		switch(sector)
		{
			case 0: return new Color(v, t, p, c.a);
			case 1: return new Color(q, v, p, c.a);
			case 2: return new Color(p, v, t, c.a);
			case 3: return new Color(p, q, v, c.a);
			case 4: return new Color(t, p, v, c.a);
			default: return new Color(v, p, q, c.a);
		}
	}
}
