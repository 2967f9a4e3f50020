/*
 * Starts two endless DOTween tweens in Start: one shifts local X by MoveToX and one shifts local Y
 * by MoveToY. Both run over MoveTime seconds with the same loop type and ease.
 */
using UnityEngine;
using DG.Tweening;

public class MoveInX : MonoBehaviour
{
    // Reference: http://dotween.demigiant.com/documentation.php

	public float MoveToX = 10f;
	public float MoveToY;
	public float MoveTime = 5f;
	public LoopType looptype; // Incremental vs Yoyo (going back and forth)
	public Ease easeType;
	
	void Start ()
	{
		transform.DOLocalMoveX (transform.localPosition.x + MoveToX, MoveTime) 
			.SetLoops (-1, looptype)
			.SetEase (easeType);

		transform.DOLocalMoveY (transform.localPosition.y + MoveToY, MoveTime) 
			.SetLoops (-1, looptype)
			.SetEase (easeType);
	}
	
}
