/*
 * Moves a cloud left by a fixed step every frame, and once its x passes the end bound, restarts it
 * at the start x at a random height.
 */
using System;
using UnityEngine;

public class TodayLogCloud : MonoBehaviour
{
	[SerializeField] float				_speed;						// 속도
	[SerializeField] Vector2			_rangeOfX;					// 시작,끝 x의 범위
	[SerializeField] Vector2			_rangOfY;					// y의 범위


	private void Update()
	{
		// _rangeOfX.x is the start and _rangeOfX.y the end. The step is per frame and is not
		// scaled by frame time.
		if (transform.localPosition.x < _rangeOfX.y)
		{			
			InitMove();			
			return;
		}

		transform.localPosition = new Vector3(transform.localPosition.x - _speed, transform.localPosition.y, transform.localPosition.z);
	}

	private void InitMove()
	{
		// The new height is drawn between the two y bounds, and z resets to 0.
		float yPos = UnityEngine.Random.Range(_rangOfY.y, _rangOfY.x);
		Vector3 pos = new Vector3(_rangeOfX.x, yPos, 0.0f);
		transform.localPosition = pos;
	}
}
