using UnityEngine;

public class UICameraFace : MonoBehaviour {

	private void Update () {

		Vector3 targetPost = transform.position + Camera.main.transform.rotation * -Vector3.back;
		
		targetPost.y = transform.position.y;
		
		transform.LookAt (targetPost, Vector3.up);

	}

}
