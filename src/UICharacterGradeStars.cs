/*
 * Shows a row of star icons for a character grade: every star up to the grade's numeric value is
 * shown, later stars are hidden, and the grid is repositioned to close the gaps.
 */
using UnityEngine;

public class UICharacterGradeStars : MonoBehaviour
{
	[SerializeField]
	private UISprite[] _starIcon;

	[SerializeField]
	private UIGrid _gridStars;

	public void SetCharacterGrade(CharacterGrade grade)
	{
		// The grade's numeric value is the index of the last star shown, so a value of 2 shows
		// stars 0, 1 and 2, and a value at or beyond the array's end shows every star.
		int lastStarIndex = (int)grade;
		for (int i = 0; i < _starIcon.Length; i++)
		{
			if (i > lastStarIndex)
			{
				_starIcon[i].gameObject.SetActive(value: false);
			}
			else
			{
				_starIcon[i].gameObject.SetActive(value: true);
			}
		}
		_gridStars.Reposition();
	}
}
