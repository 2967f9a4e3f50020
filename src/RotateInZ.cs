/*
 * Spins the object endlessly about local Z with DOTween, adding RotateTo degrees to its current
 * rotation every RotationTime seconds.
 */
using UnityEngine;
using DG.Tweening;

public class RotateInZ : MonoBehaviour {
    // Reference: http://dotween.demigiant.com/documentation.php

    public float RotateTo = 360f;
	public float RotationTime = 5f;
	public LoopType looptype; // Incremental vs Yoyo (going back and forth)
	public Ease easeType;
	public enum RotationType { CLOCKWISE, ANTI_CLOCKWISE };
	public RotationType rotationType;
	
	void Start ()
	{
		// A negative angle is used for CLOCKWISE and a positive one for ANTI_CLOCKWISE.
		int Value = -1;

		if (rotationType == RotationType.ANTI_CLOCKWISE)
		{
			Value = 1;
		}

		transform.DORotate (new Vector3 (0, 0, RotateTo * Value), RotationTime, RotateMode.LocalAxisAdd)
			.SetLoops (-1, looptype)
			.SetEase (easeType);
	}
	
}
