/*
 * Reads music, effects, control direction, notification and friend-score settings from
 * PlayerPrefs, shows each as an on or off button sprite, and flips each setting and its sprite
 * when a button is pressed. It also starts menu music and forwards restore-purchase requests to
 * the store.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using HyperStore;

public class SettingsManager : MonoBehaviour
{
    public bool settingsMusic;
    public bool settingsFx;
    public bool swapControls;

    public bool swapFriends;

    public bool notifSetting;

    public Button bttMusic;
    public Button bttFx;
    public Button bttControls;
    public Button bttNotifs;
    public Button bttFriends;

    public Sprite _offSprite, _onSprite, _onControls, _offControls;
    
    public GameObject RestoreScreen;

    private void Start()
    {
        // MUSIC, FX and PlayerDirection are stored inverted: a stored 1 means the setting shows as
        // off, while an unset key reads 0 and shows as on.
        settingsMusic = !(PlayerPrefs.GetInt("MUSIC") == 1);
        settingsFx = !(PlayerPrefs.GetInt("FX") == 1);
        swapControls = !(PlayerPrefs.GetInt("PlayerDirection") == 1);
        // CanNotify and FRIEND_SCORES are not inverted: 1 shows on, missing or 0 shows off.
        notifSetting = PlayerPrefs.GetInt("CanNotify") == 1;
        swapFriends = PlayerPrefs.GetInt("FRIEND_SCORES") == 1;

        bttNotifs.GetComponent<Image>().sprite = notifSetting ? _onControls : _offControls;
        bttFriends.GetComponent<Image>().sprite = swapFriends ? _onControls : _offControls;

        if (settingsFx)
        {
            bttFx.GetComponent<Image>().sprite = _onSprite;
        }
        else
            bttFx.GetComponent<Image>().sprite = _offSprite;

        if (settingsMusic)
        {
            bttMusic.GetComponent<Image>().sprite = _onSprite;
        }
        else
            bttMusic.GetComponent<Image>().sprite = _offSprite;

        if (swapControls)
        {
            bttControls.GetComponent<Image>().sprite = _onControls;
        }
        else
            bttControls.GetComponent<Image>().sprite = _offControls;

        MusicManager._instance.PlayMenuMusic();
    }

    /// <summary>
    /// Flips PlayerDirection and the controls sprite independently; they stay in step only because
    /// Start drew the sprite from the same stored value.
    /// </summary>
    public void ToggleSwapController()
    {
        if (!PlayerPrefs.HasKey("PlayerDirection"))
        {
            // GetInt returns 0 for a missing key, so storing 1 here gives the same result as the
            // flip below.
            PlayerPrefs.SetInt("PlayerDirection", 1);
        }
        else
            PlayerPrefs.SetInt("PlayerDirection", PlayerPrefs.GetInt("PlayerDirection") == 1 ? 0 : 1);

        // The sprite is flipped by comparing the current image, not by rereading the stored value.
        if (bttControls.GetComponent<Image>().sprite == _offControls)
        {
            bttControls.GetComponent<Image>().sprite = _onControls;
        }
        else
            bttControls.GetComponent<Image>().sprite = _offControls;
    }

    public void ToogleNotifications()
    {
        // Computes the new value first, e.g. stored 1 becomes 0, and draws the sprite from it so
        // the two always match.
        int currSetting = (PlayerPrefs.GetInt("CanNotify") == 1) ? 0 : 1;
        PlayerPrefs.SetInt("CanNotify", currSetting);
        bttNotifs.GetComponent<Image>().sprite = currSetting == 1 ? _onControls : _offControls;
    }

    public void ToggleSwapFX()
    {
        PlayerPrefs.SetInt("FX", PlayerPrefs.GetInt("FX") == 1 ? 0 : 1);
        if (bttFx.GetComponent<Image>().sprite == _offSprite)
        {
            bttFx.GetComponent<Image>().sprite = _onSprite;
        }
        else
            bttFx.GetComponent<Image>().sprite = _offSprite;
    }

    public void ToggleSwapMusic()
    {
        // The new value is stored before PlayMenuMusic is called.
        PlayerPrefs.SetInt("MUSIC", PlayerPrefs.GetInt("MUSIC") == 1 ? 0 : 1);
        MusicManager._instance.PlayMenuMusic();
        if (bttMusic.GetComponent<Image>().sprite == _offSprite)
        {
            bttMusic.GetComponent<Image>().sprite = _onSprite;
        }
        else
            bttMusic.GetComponent<Image>().sprite = _offSprite;
    }
    
    public void ToogleFriendMarks()
    {
        // Flips FRIEND_SCORES; a missing key reads 0 and becomes 1.
        PlayerPrefs.SetInt("FRIEND_SCORES", PlayerPrefs.GetInt("FRIEND_SCORES") == 1 ? 0 : 1);
        
        if (bttFriends.GetComponent<Image>().sprite == _offControls)
        {
            bttFriends.GetComponent<Image>().sprite = _onControls;
        }
        else
            bttFriends.GetComponent<Image>().sprite = _offControls;
    }

    public void CallRestorePurchases()
    {
        HyperStoreManager.instance.RestorePurchases();
    }

    public void EndRestore()
    {
        // Only hides the restore screen; the restore call itself runs through HyperStoreManager.
        RestoreScreen.SetActive(false);
    }
}
