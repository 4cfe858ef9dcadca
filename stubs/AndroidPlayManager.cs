// Stand-in for the Google Play sign-in plug-in (no sign-in service here): Logout prints a line.
using System;
using UnityEngine;

public class AndroidPlayManager : MonoBehaviour
{
    public static AndroidPlayManager instance;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(this);
    }

    public void Logout() { Console.WriteLine("AndroidPlayManager: Logout"); }
}
