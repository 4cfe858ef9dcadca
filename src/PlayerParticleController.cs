/*
 * Shows a pooled dust effect at each point where the player's colliders touch something, by
 * hooking SpawnDust to ColliderContactEvent on the current player and on each player the
 * GameManager creates later.
 */
using UnityEngine;
using System.Collections;

public class PlayerParticleController : MonoBehaviour {

    public SimplePool Dustpool;
    public static PlayerParticleController instance;
    float TimeToDelay;

	// Use this for initialization
	IEnumerator Start () {
        // Polls each physics step until the player exists, then subscribes, and to each new balloon.
        while(PlayerController.instance == null)
        {
            yield return new WaitForFixedUpdate();
        }
        PlayerController.instance.ColliderContactEvent+=SpawnDust;
        // Anonymous handler, so it cannot be removed later; it subscribes each new
        // GameManager.player.
        GameManager.instance.InitPlayerEvent += delegate { GameManager.instance.player.GetComponent<PlayerController>().ColliderContactEvent += SpawnDust; };
	}

    void SpawnDust(Vector3 Direction)
    {
        PoolGameObject _dust = null;
        Vector3 _correction = PlayerController.instance.transform.position; 

        if(Direction.x>_correction.x + 1.5f)
        {
            _correction = new Vector3(_correction.x - 0.8f, _correction.y, 0);
        }
        else if(Direction.x<_correction.x - 1.5f)
        {
            _correction = new Vector3(_correction.x + 0.8f, _correction.y, 0);
        }
        if(Direction.y>_correction.y + 0.5f)
        {
            _correction = new Vector3(_correction.x, _correction.y + 1.5f, 0);
        }
        else if(Direction.y<_correction.y - 0.5f)
        {
            _correction = new Vector3(_correction.x, _correction.y - 1.5f, 0);
        }
        _dust = Dustpool.Spawn(null, Direction, Quaternion.identity);
        _dust.GetComponent<Animator>().SetBool("Active", true);
        // Direction carries the contact point, and setting the position after Spawn places the
        // dust exactly there.
        _dust.transform.position = Direction; 
        _dust.GetComponent<Animator>().Play(0);
    }
}
