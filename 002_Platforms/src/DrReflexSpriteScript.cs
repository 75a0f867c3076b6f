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
		this.Update();
	}

	private void Update()
	{
		float z = this.cam.position.z;
		Vector3 position = this.body.position;
		float num = z - position.z;
		float x = this.cam.position.x;
		Vector3 position2 = this.body.position;
		this.angleF = Mathf.Atan2(num, x - position2.x) * 57.29578f;
		if (this.angleF < 0f)
		{
			this.angleF += 360f;
		}
		Vector3 eulerAngles = this.body.eulerAngles;
		this.debug = eulerAngles.y;
		float num2 = this.angleF;
		Vector3 eulerAngles2 = this.body.eulerAngles;
		this.angleF = num2 + eulerAngles2.y;
		this.angle = Mathf.RoundToInt(this.angleF / 45f);
		int num3;
		while (true)
		{
			bool flag = this.angle >= 0 && this.angle < this.maxSpriteLength;
			num3 = this.maxSpriteLength;
			if (flag)
			{
				break;
			}
			this.angle += (int)((float)(-(float)num3) * Mathf.Sign((float)this.angle));
		}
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
