/*
 * Runs the character-select menu. Awake sets quality settings, an aspect factor and the language.
 * Start restores the saved choice between Sili and Bili, highlights it, and may open a rating
 * popup or show an ad. Update turns clicks into selection changes, language cycling, opening the
 * story, or loading the Planets scene. State is shared through GlobalVars and PlayerPrefs, so the
 * lang, playerName, hammerName, shieldName and whFactor values written here are the ones later
 * code reads. Awake has to run before Start, because Start scales buttons by whFactor and
 * SetLanguage reads GlobalVars.lang.
 */
using UnityEngine;

[System.Serializable]
public class SiliBili : MonoBehaviour
{
    public GameObject sili;
    public GameObject bili;
    public GUITexture next;
    public Texture snext;
    public Texture bnext;
    /// <summary>
    /// Holds "Sili", "Bili" or whatever the silibili key stored. It is empty when nothing has been
    /// chosen yet, which keeps the next button dim and unclickable.
    /// </summary>
    private string selected;
    /// <summary>
    /// Base scales are captured in Start before any highlight is applied, so tweens back to normal
    /// size return to the true size rather than a grown one.
    /// </summary>
    private Vector3 siliScale;
    private Vector3 biliScale;
    private AudioClip knopka;
    private AudioClip click;
    public GUITexture story;
    public Texture sstory;
    public Texture bstory;
    public GUITexture lang;
    public Texture senglish;
    public Texture sespanol;
    public Texture schinese;
    public Texture srussian;
    public Texture sportugues;
    public Texture sitaliano;
    public Texture benglish;
    public Texture bespanol;
    public Texture bchinese;
    public Texture brussian;
    public Texture bportugues;
    public Texture bitaliano;
    /// <summary>
    /// This field and storyManager are set while a rating popup or the story viewer is alive.
    /// Update ignores clicks until Unity treats the destroyed object as null.
    /// </summary>
    private GameObject rateit;
    private GameObject storyManager;
    private float f = 1.0f;

    public void Awake()
    {
        var width = (float)Screen.width;
        var height = (float)Screen.height;
        // This is the aspect ratio times ten, truncated. For example, 1280x800 gives 16 and
        // 1920x1080 gives 17.77, which becomes 17. Any other result leaves whFactor unchanged.
        var wh = (int)(width / height * 10);

        // Screens up to 1280 pixels wide load textures at half resolution with no antialiasing.
        // Wider screens use full-size textures and 2x multisampling.
        if (width <= 1280)
        {
            QualitySettings.masterTextureLimit = 1;
            QualitySettings.antiAliasing = 0;
        }
        else
        {
            QualitySettings.masterTextureLimit = 0;
            QualitySettings.antiAliasing = 2;
        }

        // -1 is Unity's never-sleep value, so the screen stays on while the menu waits.
        Screen.sleepTimeout = -1;

        if (wh == 16)
            GlobalVars.whFactor = 1.1f;
        else if (wh == 17)
            GlobalVars.whFactor = 1.2f;

        var sysLang = Application.systemLanguage.ToString();

        // The system language is mapped only when no lang is stored. Any language other than the
        // five listed falls back to en. The result is saved, so later launches skip this mapping.
        if (PlayerPrefs.GetString("lang") == null ||
            PlayerPrefs.GetString("lang") == string.Empty)
        {
            if (sysLang == "Spanish")
            {
                PlayerPrefs.SetString("lang", "es");
                GlobalVars.lang = "es";
            }
            else if (sysLang == "Chinese")
            {
                PlayerPrefs.SetString("lang", "cn");
                GlobalVars.lang = "cn";
            }
            else if (sysLang == "Russian")
            {
                PlayerPrefs.SetString("lang", "ru");
                GlobalVars.lang = "ru";
            }
            else if (sysLang == "Portuguese")
            {
                PlayerPrefs.SetString("lang", "pr");
                GlobalVars.lang = "pr";
            }
            else if (sysLang == "Italian")
            {
                PlayerPrefs.SetString("lang", "it");
                GlobalVars.lang = "it";
            }
            else
            {
                PlayerPrefs.SetString("lang", "en");
                GlobalVars.lang = "en";
            }
        }
        else
            GlobalVars.lang = PlayerPrefs.GetString("lang");
    }

    public void Start()
    {
        // The music object survives scene loads through DontDestroyOnLoad. Returning to this menu
        // reuses it instead of creating a second one.
        if (!GlobalVars.fondMusic)
        {
            GlobalVars.fondMusic = Instantiate(
                Resources.Load("FondMusic"),
                Vector3.zero,
                Quaternion.identity) as GameObject;
            DontDestroyOnLoad(GlobalVars.fondMusic);
        }

        // Random.value lies in 0..1, so the banner is refreshed and shown on about 40% of visits
        // when unlock is off and a network is reachable.
        if (!GlobalVars.unlock && Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Random.value > 0.6f)
            {
                AdMobAndroid.refreshAd();
                AdMobAndroid.hideBanner(false);
            }
        }

        // These must be read before the 1.13 highlight below, or the stored base would already be
        // the grown size.
        siliScale = sili.transform.localScale;
        biliScale = bili.transform.localScale;

        // PlayerPrefs returns an empty string for a missing key, and that case lands in the final
        // else branch.
        selected = PlayerPrefs.GetString("silibili");

        // Only the y axis is stretched by whFactor, which adapts these buttons to the aspect
        // ratios detected in Awake.
        var temp = story.transform.localScale;
        temp.y = story.transform.localScale.y * GlobalVars.whFactor;
        story.transform.localScale = temp;

        temp = next.transform.localScale;
        temp.y = next.transform.localScale.y * GlobalVars.whFactor;
        next.transform.localScale = temp;

        // This runs before the branch so the language button uses the stored character's texture
        // set. With no selection, the b textures are used.
        SetLanguage();

        // The stored character starts 13% larger, and its equipped hammer and shield values are
        // loaded into GlobalVars, so going straight to Planets carries them.
        if (selected == "Sili")
        {
            next.texture = snext;
            var col = next.color;
            col.a = 0.5f;
            next.color = col;
            sili.transform.localScale *= 1.13f;
            story.texture = sstory;
            var col2 = story.color;
            col2.a = 0.5f;
            story.color = col2;
            GlobalVars.hammerName = PlayerPrefs.GetInt("SiliHammerEquip");
            GlobalVars.shieldName = PlayerPrefs.GetInt("SiliShieldEquip");
        }
        else if (selected == "Bili")
        {
            next.texture = bnext;
            var col = next.color;
            col.a = 0.5f;
            next.color = col;
            bili.transform.localScale *= 1.13f;
            story.texture = bstory;
            var col2 = story.color;
            col2.a = 0.5f;
            story.color = col2;
            GlobalVars.hammerName = PlayerPrefs.GetInt("BiliHammerEquip");
            GlobalVars.shieldName = PlayerPrefs.GetInt("BiliShieldEquip");
        }
        else
        {
            // With no character chosen, the next button stays at alpha 0.2, and Update refuses it
            // because selected is empty.
            var col = next.color;
            col.a = 0.2f;
            next.color = col;
        }

        GlobalVars.playerName = selected;

        click = Resources.Load("Sounds/click") as AudioClip;
        knopka = Resources.Load("Sounds/knopka") as AudioClip;

        // Volume is 1 whenever GlobalVars.isSound differs from 1, and 0 when it equals 1. The
        // second test always holds when the first fails.
        if (Mathf.Abs(GlobalVars.isSound - 1) != 0)
            audio.volume = 1;
        else if (Mathf.Abs(GlobalVars.isSound - 1) == 0)
            audio.volume = 0;

        // The full-text rating popup appears once, after FinishSili or FinishBili is 1. Setting
        // Once keeps it from reappearing, and the early return skips the RateIt counter check on
        // that run.
        if (PlayerPrefs.GetInt("FinishSili") == 1 || PlayerPrefs.GetInt("FinishBili") == 1)
            if (PlayerPrefs.GetInt("Once") == 0)
            {
                rateit = Instantiate(
                    Resources.Load("RateIt"),
                    Vector3.zero,
                    Quaternion.identity) as GameObject;

                rateit.SendMessage("SetTextFull");
                PlayerPrefs.SetInt("Once", 1);

                ShowHide(false);
                return;
            }

        // A RateIt value of 3 or more opens the popup on every Start while it stays that high. The
        // menu is hidden before the popup text is set.
        if (PlayerPrefs.GetInt("RateIt") >= 3)
        {
            rateit = Instantiate(
                Resources.Load("RateIt"),
                Vector3.zero,
                Quaternion.identity) as GameObject;

            ShowHide(false);
            rateit.SendMessage("SetText", true);
        }
    }

    public void Update()
    {
        // While a banner is loaded, the whole handler is skipped, Escape included.
        if (BannerSysVars.loadedBanner) 
            return;
        
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();

        if (Input.GetMouseButtonDown(0))
        {
            // Clicks are ignored while a popup or the story exists. Once that object is destroyed,
            // the Unity null check lets input through again.
            if (rateit)
                return;

            if (storyManager)
                return;

            // Branch order matters here. A click on the unselected character selects it, while a
            // click on the already selected one falls through to the later branches that load
            // Planets.
            if (sili.guiTexture.HitTest(Input.mousePosition) && selected != "Sili")
            {
                // The grown size is taken from the stored base size, even mid-tween.
                iTween.ScaleTo(sili, siliScale * 1.13f, 0.5f);
                iTween.ScaleTo(bili, biliScale, 0.5f);

                // SetLanguage runs after selected changes so the language button switches to the
                // new character's texture set.
                selected = "Sili";
                SetLanguage();

                next.texture = snext;
                var col = next.color;
                col.a = 0.5f;
                next.color = col;
                story.texture = sstory;
                var col2 = story.color;
                col2.a = 0.5f;
                story.color = col2;

                audio.PlayOneShot(knopka);
            }
            else if (bili.guiTexture.HitTest(Input.mousePosition) && selected != "Bili")
            {
                iTween.ScaleTo(bili, biliScale * 1.13f, 0.5f);
                iTween.ScaleTo(sili, siliScale, 0.5f);
                    
                selected = "Bili";
                SetLanguage();

                next.texture = bnext;
                var col = next.color;
                col.a = 0.5f;
                next.color = col;
                story.texture = bstory;
                var col2 = story.color;
                col2.a = 0.5f;
                story.color = col2;

                audio.PlayOneShot(knopka);
            }
            else if (selected != string.Empty && next.HitTest(Input.mousePosition))
            {
                PlayerPrefs.SetString("silibili", selected);
                GlobalVars.playerName = selected;

                audio.PlayOneShot(click);

                if (selected == "Sili")
                {
                    GlobalVars.hammerName = PlayerPrefs.GetInt("SiliHammerEquip");
                    GlobalVars.shieldName = PlayerPrefs.GetInt("SiliShieldEquip");
                }
                else
                {
                    GlobalVars.hammerName = PlayerPrefs.GetInt("BiliHammerEquip");
                    GlobalVars.shieldName = PlayerPrefs.GetInt("BiliShieldEquip");
                }
				Application.LoadLevel("Planets");
			}
            else if (story.HitTest(Input.mousePosition))
            {
                // The menu widgets stay hidden while the story plays. Bringing them back depends
                // on a ShowHide(true) message, which StoryText sends to the main camera.
                ShowHide(false);
                    
                audio.PlayOneShot(click);

                storyManager = Instantiate(
                    Resources.Load("StoryManager"),
                    Vector3.zero,
                    Quaternion.identity) as GameObject;
            }
            else if (bili.guiTexture.HitTest(Input.mousePosition) && selected == "Bili")
            {
                // A second click on the highlighted character acts like next: it saves the choice,
                // loads Bili's equipment and opens Planets.
                audio.PlayOneShot(click);
                    
                GlobalVars.playerName = selected;
                GlobalVars.hammerName = PlayerPrefs.GetInt("BiliHammerEquip");
                GlobalVars.shieldName = PlayerPrefs.GetInt("BiliShieldEquip");

                PlayerPrefs.SetString("silibili", selected);
                Application.LoadLevel("Planets");
            }
            else if (sili.guiTexture.HitTest(Input.mousePosition) && selected == "Sili")
            {
                // This mirrors the Bili branch above, using Sili's equipment keys.
                audio.PlayOneShot(click);
                    
                GlobalVars.playerName = selected;
                GlobalVars.hammerName = PlayerPrefs.GetInt("SiliHammerEquip");
                GlobalVars.shieldName = PlayerPrefs.GetInt("SiliShieldEquip");

                PlayerPrefs.SetString("silibili", selected);
                Application.LoadLevel("Planets");
            }
            else if (lang.HitTest(Input.mousePosition))
            {
                // The language cycles es, cn, ru, pr, it, en and back to es, and any unrecognised
                // code jumps to es. Each step is written to PlayerPrefs so it survives restarts.
                if (GlobalVars.lang == "es")
                {
                    PlayerPrefs.SetString("lang", "cn");
                    GlobalVars.lang = "cn";
                }
                else if (GlobalVars.lang == "cn")
                {
                    PlayerPrefs.SetString("lang", "ru");
                    GlobalVars.lang = "ru";
                }
                else if (GlobalVars.lang == "ru")
                {
                    PlayerPrefs.SetString("lang", "pr");
                    GlobalVars.lang = "pr";
                }
                else if (GlobalVars.lang == "pr")
                {
                    PlayerPrefs.SetString("lang", "it");
                    GlobalVars.lang = "it";
                }
                else if (GlobalVars.lang == "it")
                {
                    PlayerPrefs.SetString("lang", "en");
                    GlobalVars.lang = "en";
                }
                else
                {
                    PlayerPrefs.SetString("lang", "es");
                    GlobalVars.lang = "es";
                }

                SetLanguage();
            }
        }
    }

    /// <summary>
    /// Toggles all five menu widgets together. Start calls it with false before a rating popup, and
    /// the story click calls it the same way.
    /// </summary>
    public void ShowHide(bool flag)
    {
        if (flag)
        {
	            sili.SetActive(true);
	            bili.SetActive(true);
	            next.gameObject.SetActive(true);
                story.gameObject.SetActive(true);
                lang.gameObject.SetActive(true);
        }
        else
        {
	            sili.SetActive(false);
	            bili.SetActive(false);
	            next.gameObject.SetActive(false);
                story.gameObject.SetActive(false);
                lang.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the same five widgets in the same way as ShowHide.
    /// </summary>
    public void ShowHideAll(bool flag)
    {
        if (flag)
        {
            sili.SetActive(true);
            bili.SetActive(true);
            next.gameObject.SetActive(true);
            story.gameObject.SetActive(true);
            lang.gameObject.SetActive(true);
        }
        else
        {
            sili.SetActive(false);
            bili.SetActive(false);
            next.gameObject.SetActive(false);
            story.gameObject.SetActive(false);
            lang.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Picks the language button texture from two sets of six. The s textures are used when Sili is
    /// selected, and the b textures for Bili or no selection. Codes other than es, cn, ru, pr and
    /// it get the English texture.
    /// </summary>
    public void SetLanguage()
    {
        if (selected == "Sili")
        {
            if (GlobalVars.lang == "es")
                lang.texture = sespanol;
            else if (GlobalVars.lang == "cn")
                lang.texture = schinese;
            else if (GlobalVars.lang == "ru")
                lang.texture = srussian;
            else if (GlobalVars.lang == "pr")
                lang.texture = sportugues;
            else if (GlobalVars.lang == "it")
                lang.texture = sitaliano;
            else
                lang.texture = senglish;
        }
        else
        {
            if (GlobalVars.lang == "es")
                lang.texture = bespanol;
            else if (GlobalVars.lang == "cn")
                lang.texture = bchinese;
            else if (GlobalVars.lang == "ru")
                lang.texture = brussian;
            else if (GlobalVars.lang == "pr")
                lang.texture = bportugues;
            else if (GlobalVars.lang == "it")
                lang.texture = bitaliano;
            else
                lang.texture = benglish;
        }
    }
}
