/*
 * Destroys its GameObject once the accumulated frame time reaches life seconds. If life is zero or
 * less, this happens on the first Update.
 */
using UnityEngine;

public class PingIndicatorBehaviour : MonoBehaviour
{
    public float life;
    private float time;

	// Update is called once per frame
	void Update ()
    {
        time += Time.deltaTime;

        if (time >= life)
        {
            Object.Destroy(gameObject);
        }
	}
}
