/*
 * Plays a shrinking burst: Explode shows the sprite at scale 40, then Update subtracts 40 ×
 * deltaTime per axis, reaching 1 after about 0.975 s and hiding the sprite.
 */
using UnityEngine;

public class ExplosionIcon : MonoBehaviour {

    float scaleSpeed = 1f;
    Vector3 startSize = new Vector3(40f, 40f, 40f);
    bool scaleDown;

    void Update ()
    {
        if(scaleDown)
        {
            transform.localScale = transform.localScale - startSize * Time.deltaTime * scaleSpeed;

            if (transform.localScale.x <= 1f)
            {
                scaleDown = false;
                GetComponent<SpriteRenderer>().enabled = false;
            }
        }
	}

    public void Explode()
    {
        transform.localScale = startSize;
        GetComponent<SpriteRenderer>().enabled = true;
        scaleDown = true;
    }
}
