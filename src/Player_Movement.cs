/*
 * Moves a 2D player that spins constantly and travels along a direction set by the last "Switch"
 * object it touched. Holding the mouse button slows it down and releasing speeds it back up to
 * max_speed. Update changes speed and FixedUpdate turns it into velocity, but only while startGame
 * is true. Collisions end the level on "Finish", destroy the player on "Killer", and set respawn
 * points on checkpoints and switches, with progress kept in the PlayerPrefs keys Skin, Level,
 * Credits and Language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Player_Movement : MonoBehaviour
{
    public Game_Controller gameController;
    public GameObject particleDestroy;
    private GameObject particle;

    public bool startGame;
    private Rigidbody2D rb;
    private int credit;

    public Text creditsCountPlus;
    public Image creditsPlusImage;
    public Image nextLevelButton;
    public Text nextLevelNumber;
    public Text creditsAll;
    public Sprite[] skins;
    private float speed;

    public Vector3 moveDirection;

    private int thisLevelNum;
    private int nextLevelNum;

    public Vector2 lastCheckPoint;

    public float max_speed = 20f;
    public float rotateSpeed = 1f;

    public Text gameOverText;

    void Start()
    {
        particle = particleDestroy;
        // The destroy effect starts hidden and is shown only on a Killer hit; ParticleReload hides
        // it again.
        particleDestroy.SetActive(false);
        rb = GetComponent<Rigidbody2D>();
        // Travel starts along the object's local negative x axis until a Switch collision replaces
        // the direction.
        moveDirection = -transform.right;

        // A Skin value of 0 keeps the default sprite, and a value n picks skins[n-1], matching the
        // shop's skin numbers that start at 1.
        if(PlayerPrefs.GetInt("Skin") != 0)
        {
            CheckSkin();
        }
    }

    void CheckSkin()
    {
        GetComponent<SpriteRenderer>().sprite = skins[PlayerPrefs.GetInt("Skin") - 1];
    }

    void Update()
    {
        if (!startGame) return;
        // The rotation is rotateSpeed degrees per frame, so the spin rate follows the frame rate.
        transform.Rotate(0, 0, rotateSpeed);

        // Speed changes by 0.25 each frame, so holding from max_speed 20 reaches 0 after 80
        // frames; the else branches clamp any overshoot past 0 or max_speed.
        if (Input.GetMouseButton(0))
        {
            if(speed > 0)
            {
                speed -= 0.25f;
            }
            else if(speed < 0)
            {
                speed = 0;
            }
        }
        else
        {
            if (speed < max_speed)
            {
                speed += 0.25f;
            }
            else if (speed > max_speed)
            {
                speed = max_speed;
            }
        }
    }

    void FixedUpdate()
    {
        if (!startGame)
        {
            // Velocity is zeroed on every physics step while not started, so the body stays still.
            rb.velocity = Vector2.zero;
            return;
        }
        rb.velocity = moveDirection * speed;

    }

    /// <summary>
    /// Returns the direction from start to end in degrees within [0, 360); for example, end
    /// directly below start gives atan2 = -90, which becomes 270.
    /// </summary>
    public static float Angle(Vector3 start, Vector3 end)
    {
        float ang = Mathf.Atan2(end.y - start.y, end.x - start.x) * 180 / Mathf.PI;
        if (0 > ang) ang += 360;
        return ang;
    }

    /// <summary>
    /// Returns the player to the last checkpoint and stops it, while keeping the current
    /// moveDirection.
    /// </summary>
    public void SwitchPosistion()
    {
        transform.position = lastCheckPoint;
        speed = 0;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "Switch")
        {
            // The player snaps to the switch's centre, takes its up axis as the new heading, and
            // stores it as the respawn point.
            moveDirection = col.transform.up;
            transform.position = col.transform.position;
            lastCheckPoint = col.gameObject.transform.position;
        }

        if (col.gameObject.tag == "Finish")
        {
            startGame = false;
            gameController.LevelCompleted();

            // The scene name is read as the level number; a name that is not numeric leaves
            // thisLevelNum at 0.
            int.TryParse(SceneManager.GetActiveScene().name, out thisLevelNum);
            if (thisLevelNum != 21)
            {
                nextLevelButton.gameObject.SetActive(true);
            }
            else
            {
                if (PlayerPrefs.GetString("Language") == "Rus") gameOverText.text = "Игра закончена";
                else if (PlayerPrefs.GetString("Language") == "En") gameOverText.text = "Game Over";
            }
            creditsCountPlus.gameObject.SetActive(true);
            creditsPlusImage.gameObject.SetActive(true);
            credit = 0;

            // A reward is given only when the level is at or past the saved Level and is at most
            // 20, and Level then goes up by one; for example, finishing level 9 with Level = 9
            // gives 200 credits and sets Level to 10, while a replay shows +0.
            if (thisLevelNum >= PlayerPrefs.GetInt("Level") && thisLevelNum <= 20)
            {
                PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
                if (thisLevelNum < 7)
                {
                    credit = 150;
                    PlayerPrefs.SetInt("Credits", PlayerPrefs.GetInt("Credits") + credit);
                }
                if (thisLevelNum >= 7 && thisLevelNum < 14)
                {
                    credit = 200;
                    PlayerPrefs.SetInt("Credits", PlayerPrefs.GetInt("Credits") + credit);
                }
                if (thisLevelNum >= 14 && thisLevelNum < 21)
                {
                    credit = 250;
                    PlayerPrefs.SetInt("Credits", PlayerPrefs.GetInt("Credits") + credit);
                }
                if (thisLevelNum >= 21 && thisLevelNum < 28)
                {
                    credit = 300;
                    PlayerPrefs.SetInt("Credits", PlayerPrefs.GetInt("Credits") + credit);
                }
                if (thisLevelNum >= 28 && thisLevelNum <= 35)
                {
                    credit = 350;
                    PlayerPrefs.SetInt("Credits", PlayerPrefs.GetInt("Credits") + credit);
                }
            }
            creditsCountPlus.text = "+" + credit.ToString();
            creditsAll.text = "(" + PlayerPrefs.GetInt("Credits").ToString() + ")";

            // The next level number stops at 35.
            if (thisLevelNum < 35)
            {
                nextLevelNum = thisLevelNum + 1;
                nextLevelNumber.text = nextLevelNum.ToString();
            }
            else
            {
                nextLevelNum = thisLevelNum;
                nextLevelNumber.text = nextLevelNum.ToString();
            }

            gameObject.SetActive(false);
        }

        if (col.gameObject.tag == "Killer")
        {
            startGame = false;

            // The effect is detached so it stays visible after the player is deactivated, and is
            // turned to face the contact point plus 90 degrees.
            particleDestroy.transform.parent = null;
            float ang = Angle(particleDestroy.transform.position, col.contacts[0].point);
            particleDestroy.transform.rotation = Quaternion.Euler(0, 0, ang + 90);
            particleDestroy.SetActive(true);
            Invoke("ParticleReload", 1f);

            gameController.CrashPlayer();
            creditsCountPlus.gameObject.SetActive(false);
            creditsPlusImage.gameObject.SetActive(false);
            nextLevelButton.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    void ParticleReload()
    {
        // Reattaches the effect to the player and hides it so it can be used again.
        particleDestroy.transform.parent = gameObject.transform;
        particleDestroy.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Each checkpoint trigger updates the respawn point once and is then destroyed.
        if(col.gameObject.tag == "CheckPoint")
        {
            lastCheckPoint = col.gameObject.transform.position;
            Destroy(col.gameObject);
        }
    }

    public void NextLevelLoad()
    {
        // Loads the scene whose name is the number worked out when the level was finished.
        SceneManager.LoadScene(nextLevelNum.ToString());
    }
}
