// Stand-in for 2D Toolkit's sprites and text meshes. The art is missing, so a sprite keeps the
// name it shows and the bounds size the scene gives it; the host's dump shows them.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public Vector3 boundsSize;
	public string spriteName;

	// Local bounds, centred on the sprite's position.
	public Bounds GetUntrimmedBounds() { return new Bounds(Vector3.zero, boundsSize); }

	internal override string Describe() { return "sprite \"" + spriteName + "\" " + color; }
}

public class tk2dSprite : tk2dBaseSprite
{
	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions;

	internal override string Describe() { return base.Describe() + " dimensions " + dimensions; }
}

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	// Rebuilds the mesh in 2D Toolkit; the dump reads the text itself.
	public void Commit() { }

	internal override string Describe() { return "text \"" + text + "\""; }
}
