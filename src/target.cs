using UnityEngine;

public class target : MonoBehaviour
{
    //Only the puck takes a target away
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<scoreGoal>() != null)
        {
            gameObject.SetActive(false);
        }
    }
}
