/*
 * Runs the skin shop: it shows prices, lets the player buy skins with Credits and choose the
 * active one, and scrolls the skin list together with its header elements by vertical drag. Owning
 * skin n is stored as PlayerPrefs "Skin_n" = 1, with n starting at 1 and matching index n-1 in
 * AllPriseList and AllSkins. The selected skin is stored in "Skin", where 0 means standart. Start
 * restores the saved state, Update handles scrolling, and the UI calls PurchaseSkin, StandartSkin
 * and BackToMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Shop_Script : MonoBehaviour
{
    public List<Sprite> AllSkins;
    public List<Image> AllPriseList;
    public Image standart;
    private GameObject checkMark;

    private Vector3 lastMousePos = Vector3.zero;
    private Vector3 touchDelta = Vector3.zero;
    bool isScrolling;
    bool tap;

    public RectTransform skins;
    public RectTransform UpL;
    public RectTransform UpR;
    public RectTransform shopName;
    public RectTransform backToMenu;

    public float sH = 850;
    [HideInInspector]
    public Vector2 UpLStartPos;
    Vector2 UpRStartPos;
    Vector2 shopNameStartPos;
    Vector2 backToMenuStartPos;

    public AudioClip menuClip;
    public AudioClip notEnoughMoneyClip;
    public AudioSource audioSource;

    public Text creditCount;
    public Image selectedSkin;

    void Start()
    {
        // Start positions are saved so that scrolling below zero can put the header elements back.
        UpLStartPos = UpL.localPosition;
        UpRStartPos = UpR.localPosition;
        shopNameStartPos = shopName.localPosition;
        backToMenuStartPos = backToMenu.localPosition;

        creditCount.text = PlayerPrefs.GetInt("Credits").ToString();
        MusicManager();
        PurchaseChecking();
        SelectedSkin(PlayerPrefs.GetInt("Skin"));
    }

    void PurchaseChecking()
    {
        // For every owned skin, the price children are removed and the button shows the skin's
        // sprite.
        for (int i = 1; i <= AllPriseList.Count; i++)
        {
            if(PlayerPrefs.GetInt("Skin_" + i) == 1)
            {
                for(int j = 0; j < AllPriseList[i - 1].transform.childCount; j++)
                {
                    Destroy(AllPriseList[i - 1].transform.GetChild(j).gameObject);
                }
                AllPriseList[i - 1].sprite = AllSkins[i - 1];
            }
        }
    }

    void SelectedSkin(int skinNumber)
    {
        // A single check mark is created the first time and then moved under whichever skin is
        // selected.
        if (checkMark == null)
        {
            checkMark = Instantiate(selectedSkin.gameObject, Vector2.zero, Quaternion.identity);
        }
        
        if (skinNumber != 0)
        {
            // Scale and position are reset after reparenting so the mark sits centred on its new
            // parent.
            checkMark.transform.parent = AllPriseList[skinNumber - 1].transform;
            checkMark.GetComponent<Image>().rectTransform.localScale = Vector3.one;
            checkMark.GetComponent<Image>().rectTransform.localPosition = Vector2.zero;
        }
        else
        {
            checkMark.transform.parent = standart.transform;
            checkMark.GetComponent<Image>().rectTransform.localScale = Vector3.one;
            checkMark.GetComponent<Image>().rectTransform.localPosition = Vector2.zero;
        }
    }

    void MusicManager()
    {
        // Music = 1 mutes the source, 0 unmutes it, and any other value leaves it unchanged.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            audioSource.mute = true;
        }
        else if (PlayerPrefs.GetInt("Music") == 0)
        {
            audioSource.mute = false;
        }
    }

    void Update()
    {
        Vector3 mousePos = Input.mousePosition;

        // A press records its start point; scrolling begins only once the vertical drag passes 50
        // pixels, for example pressing at y 300 and moving to y 360 gives 0.6 > 0.5.
        if (Input.GetMouseButtonDown(0) && tap == false)
        {
            tap = true;
            lastMousePos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isScrolling = false;
            tap = false;
        }

        if (tap == true && isScrolling == false)
        {
            float delta = Mathf.Abs((mousePos.y - lastMousePos.y) / 100);
            Debug.Log(delta);
            if (delta > 0.5f)
            {
                isScrolling = true;
                lastMousePos = Input.mousePosition;
                touchDelta = Vector3.zero;
            }
        }

        // Check and see if user is scrolling, and if so, apply velocity to the content
        if (isScrolling)
        {
            // While dragging, each frame's mouse movement becomes the offset added to the content.
            touchDelta = (mousePos - lastMousePos);
            lastMousePos = mousePos;
        }
        else if (!isScrolling)
        {
            // After release, the offset fades toward zero by deltaTime each frame, which gives the
            // list momentum.
            touchDelta = Vector3.Lerp(touchDelta, Vector3.zero, Time.deltaTime);
            if (tap == false) lastMousePos = Vector3.Lerp(lastMousePos, Vector3.zero, Time.deltaTime);
        }

        // Content moves while it is strictly between 0 and sH, or at any time during a drag; the
        // checks below pull it back inside those limits.
        if (skins.localPosition.y > 0 && skins.localPosition.y < sH || isScrolling)
        {
            skins.localPosition += new Vector3(0, touchDelta.y, 0);
            UpL.localPosition += new Vector3(0, touchDelta.y, 0);
            UpR.localPosition += new Vector3(0, touchDelta.y, 0);
            shopName.localPosition += new Vector3(0, touchDelta.y, 0);
            backToMenu.localPosition += new Vector3(0, touchDelta.y, 0);
        }

        // Going below zero snaps the list and all header elements back to their start positions.
        if (skins.localPosition.y < 0)
        {
            skins.localPosition = Vector2.zero;
            UpL.localPosition = UpLStartPos;
            UpR.localPosition = UpRStartPos;
            shopName.localPosition = shopNameStartPos;
            backToMenu.localPosition = backToMenuStartPos;
        }

        if (skins.localPosition.y > sH)
        {
            skins.localPosition = new Vector2(skins.localPosition.x, sH);
        }

        // The header elements stop at sH above their own start heights, in line with the list's
        // top limit of sH.
        if (UpL.localPosition.y > sH + UpLStartPos.y)
        {
            UpL.localPosition = new Vector2(UpL.localPosition.x, sH + UpLStartPos.y);
            UpR.localPosition = new Vector2(UpR.localPosition.x, sH + UpRStartPos.y);
        }

        if (shopName.localPosition.y > sH + shopNameStartPos.y)
        {
            shopName.localPosition = new Vector2(shopName.localPosition.x, sH + shopNameStartPos.y);
            backToMenu.localPosition = new Vector2(backToMenu.localPosition.x, sH + backToMenuStartPos.y);
        }
    }

    public void PurchaseSkin(int skinNumber)
    {
        // A press that turned into a scroll does not buy anything.
        if (isScrolling) return;

        if(PlayerPrefs.GetInt("Skin_" + skinNumber) == 0)
        {
            int price;
            // The price is parsed from the text of the image's first child; text that is not a
            // number gives a price of 0.
            int.TryParse(AllPriseList[skinNumber - 1].transform.GetChild(0).GetComponent<Text>().text, out price);
            if(PlayerPrefs.GetInt("Credits") >= price && PlayerPrefs.GetInt("Skin_" + skinNumber) == 0)
            {
                for (int j = 0; j < AllPriseList[skinNumber - 1].transform.childCount; j++)
                {
                    Destroy(AllPriseList[skinNumber - 1].transform.GetChild(j).gameObject);
                }
                AllPriseList[skinNumber - 1].sprite = AllSkins[skinNumber - 1];

                PlayerPrefs.SetInt("Skin_" + skinNumber, 1);
                PlayerPrefs.SetInt("Credits", PlayerPrefs.GetInt("Credits") - price);
                creditCount.text = PlayerPrefs.GetInt("Credits").ToString();
            }
            else
            {
                // If the player cannot afford the skin, the not-enough-money sound plays instead.
                audioSource.clip = notEnoughMoneyClip;
                audioSource.Play();
            }
        }

        // This also runs straight after a successful purchase, so buying a skin selects it too.
        if (PlayerPrefs.GetInt("Skin_" + skinNumber) == 1)
        {
            PlayerPrefs.SetInt("Skin", skinNumber);
            SelectedSkin(skinNumber);
        }
    }

    public void StandartSkin()
    {
        PlayerPrefs.SetInt("Skin", 0);
        SelectedSkin(0);
    }

    public void BackToMenu()
    {
        audioSource.clip = menuClip;
        audioSource.Play();
        // The scene loads after a delay so the menu sound can start first.
        Invoke("BackMenu", 0.5f);
    }

    void BackMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
