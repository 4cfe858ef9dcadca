using UnityEngine;

public class PorpertyBind : MonoBehaviour {

    public PropertyReference myProperty;
    public PropertyReference secondProperty;


	// Update is called once per frame
	void Update () {
        // One-way copy every frame, from secondProperty into myProperty.
        myProperty.Set(secondProperty.Get());
	}
}
