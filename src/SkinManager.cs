/*
 * Keeps one SkinManager with its list of skin names alive across scene loads, reachable through
 * Instance, which falls back to searching the scene if no instance has woken yet.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    private static SkinManager _instance;

    public string[] charactersSkins;
    
    public static SkinManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Marks the found object persistent so later scene loads keep it.
                _instance = FindObjectOfType<SkinManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }
    
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }
    }
}
