/*
 * Reacts to any 2D trigger this object enters by crediting a goal and relaunching the object from
 * the origin. The object's x position picks the side: positive credits 0, negative credits 1, and
 * exactly zero credits neither. ML runs keep their own tally and label; otherwise the controller's
 * gameState chooses between match scoring and the tutorial counter.
 */
using UnityEngine;
using UnityEngine.UI;


public class scoreGoal : MonoBehaviour
{
    public Collider2D goalPad;
    public Rigidbody2D rb;
    public int[] scoreML = new int[2];

    [Header("ML Agent Stuff")]
    public bool runningML;
    public Text scoreUIML;
    // Start is called before the first frame update
    void Start()
    {
        scoreML[0] = 0;
        scoreML[1] = 0;
    }

    void OnTriggerEnter2D(Collider2D goalLeft)
    {
        
             if (runningML)
            {
               
               if(gameObject.transform.position.x > 0)
                {
                    scoreML[0]++;
                }
               else if(gameObject.transform.position.x < 0)
                {
                    scoreML[1]++;
                }
                // The label shows side 0 first, so with scoreML {3, 1} it reads "3 : 1".
                scoreUIML.text = scoreML[0].ToString() + " : " + scoreML[1].ToString(); 
            }
            else if (mainControls.mainController.gameState == "inGame")
            {
            if (gameObject.transform.position.x > 0)
            {
                mainControls.mainController.ScoreGoal(0);
            }
            else if (gameObject.transform.position.x < 0)
            {
                mainControls.mainController.ScoreGoal(1);
            }
            rb.velocity = new Vector2(Random.Range(-1f, 1f) * 2, Random.Range(-1f, 1f) * 2);
            gameObject.transform.position = new Vector3(0, 0); 
            }
            else if (mainControls.mainController.gameState == "tutorial")
            {
            tutorialManager.tutorialManagment.IncreaseScore();
            }
            // Every branch ends here, so the object returns to the origin with each velocity
            // component drawn from -2 to 2. The inGame branch has already done this once, so the
            // values it set are replaced.
            gameObject.transform.position = new Vector3(0, 0);
            rb.velocity = new Vector2(Random.Range(-1f, 1f) * 2, Random.Range(-1f, 1f) * 2);
        

    }
}
