/*
 * Shakes a camera rig with DOTween. Awake uses this object's movement component and a child named
 * "CameraRig" for any reference left empty in the Inspector.
 */
using DG.Tweening;
using UnityEngine;

public class CameraActions : MonoBehaviour
{
	[SerializeField] private FirstPersonPlayerMovement _PlayerMovementScript;
	[SerializeField] private Transform _cameraRig;
	
	private void Awake()
	{
		_PlayerMovementScript = _PlayerMovementScript != null ? _PlayerMovementScript : this.gameObject.GetComponent<FirstPersonPlayerMovement>();
		_cameraRig = _cameraRig != null ? _cameraRig : transform.Find("CameraRig");
	}

	public void ShakeCamera(float duration, float strength = 0.5f, float rotationStrength = 10f, int vibrato = 10, float randomness = 90f)
	{
		// The position and rotation shakes start together and share duration, vibrato and
		// randomness; only their strengths differ.
		_cameraRig.transform.DOShakePosition(duration, strength, vibrato, randomness);
		_cameraRig.transform.DOShakeRotation(duration, rotationStrength, vibrato, randomness);
	}
}
