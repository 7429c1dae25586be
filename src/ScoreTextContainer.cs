/*
 * Writes the end screen's four numbers (last score, total, level and high score) into their text
 * meshes, calling Commit after each. It shows the container either at full scale at once or
 * through Utils.ScaleAnim over animDuration.
 */
using UnityEngine;

/// <summary>
/// The four scores of the end screen.
/// </summary>
public class ScoreTextContainer : MonoBehaviour
{
	public tk2dTextMesh blandScoreText;
	public tk2dTextMesh totalScoreText;
	public tk2dTextMesh levelText;
	public tk2dTextMesh highScoreText;
	public float animDuration = 0.3f;
	
	public void Show(bool anim)
	{
		if(anim)
		{
			Utils.ScaleAnim(transform, animDuration, 0f, 1f);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
	}
	
	public void SetScores(int bland, int total, int level, int high)
	{
		SetText(blandScoreText, bland);
		SetText(totalScoreText, total);
		SetText(levelText, level);
		SetText(highScoreText, high);
	}
	
	private void SetText(tk2dTextMesh textMesh, int value)
	{
		textMesh.text = value.ToString();
		textMesh.Commit();
	}
}
