/*
 * Stores a prefab reference; the attribute also runs it in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabInstance : MonoBehaviour {


    public GameObject prefab;
    

}
