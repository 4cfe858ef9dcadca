/*
 * Holds the current Bird, Worm, Butterfly and Waterfall animator controllers for other code to
 * read through the static instance. Once GameManager exists, it subscribes to two of its events:
 * at game start it looks up the player's skin name in SkinProps and picks one controller per prop
 * type, at random when several are listed; at space start it overwrites all four with the space
 * controllers. The four current fields are therefore only as fresh as the last event fired, and
 * may be null when no entry matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimatorPair
{
    /// <summary>
    /// Compared against the player's skin name to choose which lists apply.
    /// </summary>
    public string CharacterId;
    public List<RuntimeAnimatorController> BirdAnimators;
    public List<RuntimeAnimatorController> WormAnimators;
    public List<RuntimeAnimatorController> ButterflyAnimators;
    public List<RuntimeAnimatorController> WaterfallAnimators;
}

public class ReskinModule : MonoBehaviour
{
    /// <summary>
    /// First instance to wake; later duplicates remove their component.
    /// </summary>
    public static ReskinModule instance;

    [Header("Spaceprops")] 
    public RuntimeAnimatorController spaceBirdAnimator;
    public RuntimeAnimatorController spaceWormAnimator;
    public RuntimeAnimatorController spaceButterflyAnimator;
    public RuntimeAnimatorController spaceWaterfallAnimator;
    
    [HideInInspector]
    public RuntimeAnimatorController BirdAnimator;
    [HideInInspector]
    public RuntimeAnimatorController WormAnimator;
    [HideInInspector]
    public RuntimeAnimatorController ButterflyAnimator;
    [HideInInspector]
    public RuntimeAnimatorController WaterfallAnimator;

    public bool CustomPropsEnabled = true;

    [Header("Props")]
    public List<AnimatorPair> SkinProps = new List<AnimatorPair>();

    string PlayerName = string.Empty;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(this);
    }
    
    /// <summary>
    /// Coroutine that polls once per frame until GameManager.instance is set, so subscribing never
    /// touches a null manager.
    /// </summary>
    IEnumerator Start()
    {
        while(GameManager.instance == null)
            yield return null;
        
        GameManager.instance.StartGameEvent += UpdateSkinData;
        GameManager.instance.SpaceStartEvent += SetSkinSpace;
    }
    void SetSkinSpace()
    {
        // Only spaceBirdAnimator is checked; when it is set, all four space controllers are
        // copied, including any left null.
        if (spaceBirdAnimator != null)
        {
            BirdAnimator = spaceBirdAnimator;
            WormAnimator = spaceWormAnimator;
            ButterflyAnimator = spaceButterflyAnimator;
            WaterfallAnimator = spaceWaterfallAnimator;
        }
    }
    
    public void UpdateSkinData()
    {
        // With custom props disabled, the current animators keep whatever they last held.
        if (CustomPropsEnabled)
        {
            PlayerName = PlayerController.instance._skinName;
            
            UpdateCurrentBirdAnimator();
            UpdateCurrentWormAnimator();
            UpdateCurrentButterflyAnimator();
            UpdateCurrentWaterfallAnimator();
        }
    }

    /// <summary>
    /// Returns a controller for the given prop type from the SkinProps entry matching PlayerName,
    /// or null when no entry matches, the type has no case, or the list is null or empty.
    /// </summary>
    RuntimeAnimatorController GetAnimatorFromList(eProps type)
    {
        AnimatorPair pair = null;
        
        List<RuntimeAnimatorController> list = null;
        
        for (int i = 0; i < SkinProps.Count; i++)
        {
            // The loop does not stop at a match, so with duplicate CharacterIds the last matching
            // entry wins.
            if (SkinProps[i].CharacterId == PlayerName)
            {
                pair = SkinProps[i];
            }
        }

        if (pair != null)
        {
            switch (type)
            {
                case (eProps.Birds):
                    list = pair.BirdAnimators;
                    break;
                case (eProps.Butterfly):
                    list = pair.ButterflyAnimators;
                    break;
                case (eProps.Worms):
                    list = pair.WormAnimators;
                    break;
                case (eProps.Waterfall):
                    list = pair.WaterfallAnimators;
                    break;
            }

            if (list != null && list.Count > 0)
            {
                if (list.Count == 1)
                {
                    return list[0];
                }
                else
                    return list[Random.Range(0, list.Count)];
            }
        }
        
        return null;
    }
    
    public void UpdateCurrentBirdAnimator()
    {
        BirdAnimator = GetAnimatorFromList(eProps.Birds);
    }
    public void UpdateCurrentWormAnimator()
    {
        WormAnimator = GetAnimatorFromList(eProps.Worms);
    }
    public void UpdateCurrentButterflyAnimator()
    {
        ButterflyAnimator = GetAnimatorFromList(eProps.Butterfly);
    }
    public void UpdateCurrentWaterfallAnimator()
    {
        WaterfallAnimator = GetAnimatorFromList(eProps.Waterfall);
    }
}
