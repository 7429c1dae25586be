/*
 * Builds a vertical column of nChild tinted sprites from one template child named "Child". The
 * column starts at the camera's bottom-left world point and stacks upward spacing units apart. A
 * base color is picked at random from colors, and HSVScale gives each tile i its own variant of
 * it. The resulting tints are kept in activeColors in tile order.
 */
using UnityEngine;

public class ColorTileGenerator : MonoBehaviour {

	public int spacing = 56;
	public int nChild = 15;
	public Color[] colors;

	private Transform _transform;
	private Transform[] _listChild;

	private Vector3 _vec3;
	private tk2dSprite _sp;
	private HSVScale _colorScale;
	private int v_interval;
	/// <summary>
	/// Static, so the color index chosen by the last generator created carries over to the next
	/// one.
	/// </summary>
	private static int _prevIndex = 0;

	private Color[] _activeColors;
	private System.Random _rand;
	private int _currentColor;

	public Vector2 colorVRange = Vector2.zero;

	// Use this for initialization
	void Awake () {
		_listChild = new Transform[nChild];
		_transform = this.transform;
		_activeColors = new Color[nChild];
		_rand = new System.Random();

		_currentColor = _rand.Next(0, colors.Length);
		// Rerolls once when the pick matches the previous generator's; if the second roll matches
		// too, it is kept.
		if(_currentColor == _prevIndex)
		{
			_currentColor = _rand.Next(0, colors.Length);
		}
		_prevIndex = _currentColor;

        Transform child = _transform.FindChild("Child");
		_sp = child.GetComponent<tk2dSprite>();

		_colorScale = new HSVScale(nChild, colorVRange.x, colorVRange.y);

        _sp.color = _activeColors[0] = _colorScale.getColor(colors[_currentColor], 0);

		Transform tempInstance; 

		// Screen point (0,0) is the bottom-left corner, so the first tile sits at the lower-left
		// of the view with z forced to 0.
		_vec3 = Camera.main.ScreenToWorldPoint(new Vector3(0,0,0));
		_vec3.z = 0;
		child.localPosition = _vec3; 
		_listChild[0] = child;

		for (int i = 1; i < nChild; i ++)
		{
			tempInstance = (Transform)Instantiate(child);
			tempInstance.parent = _transform;
			_sp = tempInstance.GetComponent<tk2dSprite>();
			_sp.color = _colorScale.getColor(colors[_currentColor], i);
			// Each tile is placed relative to the one before it: with spacing 56, tile 3 sits 168
			// units above tile 0.
			_vec3 = _listChild[i - 1].localPosition;
			_vec3.y += spacing;
			tempInstance.localPosition = _vec3;
			_listChild[i] = tempInstance;
            _activeColors[i] = _sp.color;
		}
	}

    public Color[] activeColors
    {
        get
        {
            return _activeColors;
        }
    }
}
