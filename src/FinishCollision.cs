using UnityEngine;

public class FinishCollision : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D coll)
    {
        // The static fin allows only one finish per level; LevelTimer resets it when the level
        // starts. The per-instance one also stops this finish from firing twice.
        if(!FinishCollision.fin && !GB.dead && coll.gameObject.tag.Contains("player") && !one)
        {
            Camera.main.SendMessage("Finish_level"); FinishCollision.fin=true; one=true;
        }
    }

    public static bool fin = false;

    public bool one = false;
}
