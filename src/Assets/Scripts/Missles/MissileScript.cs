/*
 * Moves a missile forward along z each physics step while a game is playing, placing it through
 * InfinityObjectManager, and destroys it once z passes radiusVertical.
 */
using UnityEngine;

public class MissileScript : MonoBehaviour {

	public float speed = 40f;
	private Vector3 shift;

	void Start () {
		shift = new Vector3(transform.position.x, transform.position.y, 0);
	}

	void FixedUpdate () {
		if (!GameManager.Instance.IsPlaying) {
			return;
		}

		float z = transform.position.z + speed * Time.fixedDeltaTime;
		if (z > InfinityObjectManager.Instance.radiusVertical) {
			Destroy(gameObject);
			return;
		}
		InfinityObjectManager.Instance.positionOnEath(gameObject, z, shift);
	}
}
