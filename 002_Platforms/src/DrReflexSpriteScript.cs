/*
 * Shows the one of eight child sprites that faces the camera, chosen from the camera's direction
 * around the body on the XZ plane plus the body's yaw.
 */
using UnityEngine;

public class DrReflexSpriteScript : MonoBehaviour
{
	public int maxSpriteLength = 8;

	public GameObject[] sprites = new GameObject[8];

	public float debug;

	public int angle;

	public float angleF;

	public Transform cam;

	public Transform body;

	private void OnEnable()
	{
		// Picks the sprite at once on enable, not a frame later.
		this.Update();
	}

	private void Update()
	{
		float z = this.cam.position.z;
		Vector3 bodyPositionForZ = this.body.position;
		float deltaZ = z - bodyPositionForZ.z;
		float x = this.cam.position.x;
		Vector3 bodyPositionForX = this.body.position;
		this.angleF = Mathf.Atan2(deltaZ, x - bodyPositionForX.x) * 57.29578f;
		if (this.angleF < 0f)
		{
			this.angleF += 360f;
		}
		Vector3 debugAngles = this.body.eulerAngles;
		this.debug = debugAngles.y;
		float cameraAngle = this.angleF;
		Vector3 bodyAngles = this.body.eulerAngles;
		this.angleF = cameraAngle + bodyAngles.y;
		// Rounds to 45° steps; e.g. 350° plus a yaw of 90° gives 440/45 ≈ 9.8, so 10, which the
		// loop below wraps to 2.
		this.angle = Mathf.RoundToInt(this.angleF / 45f);
		int spriteCount;
		while (true)
		{
			bool inRange = this.angle >= 0 && this.angle < this.maxSpriteLength;
			spriteCount = this.maxSpriteLength;
			if (inRange)
			{
				break;
			}
			this.angle += (int)(-(float)spriteCount * Mathf.Sign(this.angle));
		}
		// Switches sprites only when the chosen one is inactive.
		if (!this.sprites[this.angle].activeSelf)
		{
			this.SetActiveSprite(this.angle);
		}
	}

	private void SetActiveSprite(int angle)
	{
		this.sprites[angle].SetActive(true);
		for (int i = 0; i < this.maxSpriteLength; i++)
		{
			if (i != angle)
			{
				this.sprites[i].SetActive(false);
			}
		}
	}
}
