/*
 * Each frame this picks one of 16 directional sprites from the angle between the camera and the
 * body, plus the body's yaw, so the side facing the camera is shown.
 */
using UnityEngine;

public class FirstPrizeSpriteScript : MonoBehaviour
{
    public float debug;
    public Sprite[] sprites = new Sprite[16];
    public int maxSpriteLength = 16;
    public int angle;
    public float angleF;
    SpriteRenderer sprite;

    public Transform cam;
    public Transform body;

    void Start()
    {
        // Grabbing the sprite renderer to change it
        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Finds the angle that the sprite needs to face
        angleF = Mathf.Atan2(cam.position.z - body.position.z, cam.position.x - body.position.x) * Mathf.Rad2Deg;

        if (angleF < 0f) angleF += 360f;

        debug = body.eulerAngles.y; 
        angleF += body.eulerAngles.y;
        // Each sprite covers 22.5 degrees; for example, 370 degrees rounds to 16, and the loop
        // below wraps it to 0.
        angle = Mathf.RoundToInt(angleF / 22.5f);



        while (angle < 0 || angle >= maxSpriteLength)
        {
            angle += -maxSpriteLength * (int)Mathf.Sign(angle);
        }

        if (sprite.enabled)
            sprite.sprite = sprites[angle];
    }
}
