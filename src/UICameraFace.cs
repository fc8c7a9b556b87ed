/*
 * Each frame, turns this object so its forward axis matches the main camera's horizontal facing.
 */
using UnityEngine;

public class UICameraFace : MonoBehaviour {

	private void Update () {

		Vector3 targetPos = transform.position + Camera.main.transform.rotation * -Vector3.back;
		
		targetPos.y = transform.position.y;
		
		transform.LookAt (targetPos, Vector3.up);

	}

}
