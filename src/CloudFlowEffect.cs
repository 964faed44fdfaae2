/*
 * Drifts a cloud sprite from x 24 to x -24 at a random height and then starts it over. InitMove
 * sets a start time up to 20 seconds ahead, a height band chosen by c_index and zero alpha. Each
 * physics step moves the cloud by the time since that start and fades it in, and reaching the end
 * calls InitMove again.
 */
using Random = UnityEngine.Random;
using UnityEngine;

public class CloudFlowEffect : MonoBehaviour
{
    public Sprite[]     sprites = new Sprite[3];
    public int          c_index;

    private float       speed = 0.5f;
    private float       alphaTweenTime = 1f;
    private float       startTime;

    private Vector3     startPosition;
    private Vector3     endPosition;

    private float       distanceLength;
    private SpriteRenderer spriteRenderer; 
    
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        InitMove();
        SetCloudSpriteRandom();
    }

    private void FixedUpdate()
    {
        PlayCloudFlow();        
    }

    private void InitMove()
    {
        // Until this delayed start the elapsed time is negative, and both lerps clamp it to 0, so
        // the cloud waits unseen at the start point.
        startTime = Time.time + Random.Range(0f, 20f);
        float posY = SetCloudsRandomPositionY();

        startPosition = new Vector3(24f, posY, 0f);
        endPosition = new Vector3(-24f, posY, 0f);

        distanceLength = Vector3.Distance(startPosition, endPosition);
        transform.position = startPosition;
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);
    }

    private void PlayCloudFlow()
    {
        // out end
        if (transform.position == endPosition)
        {
            transform.position = startPosition;
            InitMove();
            return;
        }

        // At speed 0.5 over 48 units the crossing takes 96 seconds; Lerp clamps at 1, so the end
        // point is reached exactly.
        float distance = (Time.time - startTime) * speed / distanceLength;
        transform.position = Vector3.Lerp(startPosition, endPosition, distance);

        if (Time.time - startTime < alphaTweenTime)
        {
            float alphaValue = Mathf.Lerp(0f, 0.1f, (Time.time - startTime) / alphaTweenTime);
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alphaValue);
        }
    }
    private void SetCloudSpriteRandom()
    {
        spriteRenderer.sprite = sprites[Random.Range(0, 3)];
    }

    private float SetCloudsRandomPositionY()
    {
        float posY = 0;

        switch (c_index)
        {
            case 0:
                // Integer Random.Range excludes its max, so band 0 gives -20 to -14; any c_index
                // other than 0 to 2 leaves the height at 0.
                posY = Random.Range(-20, -13);
                break;
            case 1:
                posY = Random.Range(-9, -3);
                break;
            case 2:
                posY = Random.Range(1, 7);
                break;
        }
        return posY;
    }
}
