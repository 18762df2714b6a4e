/*
 * Deactivates its GameObject life seconds after each enable, and OnEnable resets the countdown so
 * a reactivated object counts down again.
 */
using UnityEngine;

public sealed class DisableAfterTime : MonoBehaviour
{
    public float life;

    float timeLeft;

    void Start()
    {
        this.timeLeft = this.life;
    }

    void OnEnable()
    {
        this.timeLeft = this.life;
    }

    void Update()
    {
        this.timeLeft -= Time.deltaTime;
        if (this.timeLeft <= 0f)
        {
            this.gameObject.SetActive(false);
        }
    }
}
