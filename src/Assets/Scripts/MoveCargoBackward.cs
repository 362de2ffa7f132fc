/*
 * Moves a cargo backward along z each physics step while a game is playing, at its own speed plus
 * the game speed, placing it through InfinityObjectManager.
 */
using UnityEngine;

public class MoveCargoBackward : MonoBehaviour
{
	public float speed;
	public string cargoType;
	public Vector3 shift;
	public int line;

	public float Speed
	{
		get
		{
			return speed + GameManager.Instance.Speed;
		}
	}

	void Start()
	{
		shift = new Vector3(transform.position.x, transform.position.y, 0);
	}

	void FixedUpdate()
	{
		if (!GameManager.Instance.IsPlaying)
		{
			return;
		}

		float z = transform.position.z - Speed * Time.fixedDeltaTime;
		InfinityObjectManager.Instance.positionOnEath(gameObject, z, shift);
	}

	public void CorrectSpeed()
	{
		// With its own part at zero, the cargo moves at just the game speed.
		speed = 0;
	}
}
