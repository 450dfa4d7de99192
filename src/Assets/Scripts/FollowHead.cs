using UnityEngine;

//Sitzt auf der Kamera im Kopf eines Spielers (Ich-Perspektive): Augenhoehe je nach Position
public class FollowHead : MonoBehaviour
{
    public void SetOn(bool par, SpielerPosition position)
    {
        enabled = par;
        transform.localPosition = new Vector3(0, position == SpielerPosition.TORHUETER ? 1.2f : 1.7f, 0.1f);
    }
}
