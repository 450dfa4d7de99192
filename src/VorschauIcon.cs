/*
 * Places a preview player icon and its Select child at chosen points along a timing line in world
 * space. Init must run first. It caches the line's world start and end x and the children's
 * positions, and every later call rewrites only x on those cached vectors, so y and z stay as they
 * were at Init.
 */
using UnityEngine;

public class VorschauIcon : MonoBehaviour 
{
    private float   timingLineGlobalStartXPos;
    private float   timingLineGlobalEndXPos;
    private Transform   select;
    private Vector3     selectGlobalPos;
    private Transform   player;
    private Vector3     playerGlobalPos;



    /// <summary>
    /// Moves this object to the parent's end local x and then to its start local x to read each as
    /// a world x. It is left at the start position.
    /// </summary>
    public void Init()
    {
        Vector3 parPos = transform.localPosition;
        parPos.x = transform.parent.GetComponent<TimingLine>().TimeButtonEndPos;
        transform.localPosition = parPos;
        timingLineGlobalEndXPos = transform.position.x;

        parPos.x = transform.parent.GetComponent<TimingLine>().TimeButtonStartPos;
        transform.localPosition = parPos;
        timingLineGlobalStartXPos = transform.position.x;

        player = transform.Find("PlayerIcon");
        playerGlobalPos = player.position;

        select = player.Find("Select");
        selectGlobalPos = select.position;
    }



    public void SetPlayerIconOnTimingLine(float parZeit, float parMaxZeit)
    {
        // Linear map. For example, with start -2, end 4 and parZeit 3 of parMaxZeit 12, the result
        // is -2 + 0.25 * 6 = -0.5.
        playerGlobalPos.x = timingLineGlobalStartXPos + parZeit / parMaxZeit * (timingLineGlobalEndXPos - timingLineGlobalStartXPos);
        player.position = playerGlobalPos;
    }



    public void MoveSelectTo(Transform parEventIcon)
    {
        selectGlobalPos.x = parEventIcon.position.x;
        select.position = selectGlobalPos;
    }



    public void MovePlayerIconTo(Transform parEventIcon)
    {
        playerGlobalPos.x = parEventIcon.position.x;
        player.position = playerGlobalPos;
    }



    public void SelectEinblenden(bool par)
    {
        select.GetComponent<SpriteRenderer>().enabled = par;
    }
}
