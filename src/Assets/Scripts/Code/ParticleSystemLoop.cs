/*
 * Replays the attached particle system, including its children, at random intervals between
 * intervalMin and intervalMax seconds. Without a ParticleSystem, the component disables itself.
 */
using UnityEngine;

[DisallowMultipleComponent]

public class ParticleSystemLoop : MonoBehaviour
{
    [SerializeField]
    private float intervalMin = 2f;

    [SerializeField]
    private float intervalMax = 5f;

    private float timer = 0f;
    private ParticleSystem ps;

    private void Start()
    {
        ps = GetComponent<ParticleSystem>();
        if (ps == null)
        {
            enabled = false;
            return;
        }

        // The first wait is also random, so copies placed together do not fire in step.
        timer = Random.Range(intervalMin, intervalMax);
    }

    private void Update()
    {
        this.timer -= Time.deltaTime;
        if (this.timer < 0f)
        {
            // Adds to the timer rather than assigning it, so any overshoot past zero shortens the
            // next wait.
            this.timer += Random.Range(intervalMin, intervalMax);
            if (ps != null)
            {
                ps.Play(true);
            }
        }
    }
}
