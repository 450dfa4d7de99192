/*
 * After StartMove, slides the object along local z from APos toward BPos, keeping APos's x and y,
 * then hides its renderer and puts it back at APos.
 */
using UnityEngine;

public class MoveFromAtoB : Singleton<MoveFromAtoB> {
        
    public Vector3 APos, BPos;
    Vector3 tempPos;
    float time;

    bool on;

    void Update ()
    {
        if(on)
        {
            time += Time.deltaTime * 5;

            tempPos.z = Mathf.Lerp(APos.z,BPos.z,time);

            transform.localPosition = tempPos;

            // Lerp clamps once time reaches 1, after about 0.2 seconds.
            if(tempPos.z >= BPos.z)
            {
                on = false;
                GetComponent<Renderer>().enabled = false;
                transform.localPosition = APos;
            }
        }
    }



    public void StartMove()
    {
        on = true;
        GetComponent<Renderer>().enabled = true;
        time = 0;
        tempPos = APos;
    }
}
