/*
 * Animates a totem's child pieces with a wave that travels along the Childs array, tilting and
 * displacing each piece as the wave passes. While ProcIT is set, the totem's audio fades in;
 * otherwise it fades out.
 */
using System;
using UnityEngine;

public class Totem : MonoBehaviour
{
    public Transform[] Childs;
    
    public float DistortionWave1 = 47f;
    public Vector3[] LocaPosStart;
    public Vector3[] LocaPosDistr;
    public bool ProcIT;
    public bool ProcITasMainMenu;
    
    public bool EnabledByQwest;

    public AudioSource MyGul;
    private float Vol;

    void Start()
    {
        EnabledByQwest = false;
        for (int I = 0; I < LocaPosStart.Length; I++)
        {
            // Captures each child's rest position. Childs must be at least as long as
            // LocaPosStart.
            LocaPosStart[I] = Childs[I].localPosition;
        }
    }
    void Update()
    {
        if (MyGul != null)
        {
            if (!ProcIT)
            {
                H_math.Fade(ref Vol, 0f, 1f);
                MyGul.volume = Vol;
            }
            if (ProcIT)
            {
                H_math.Fade(ref Vol, 1f, 1f);
                MyGul.volume = Vol;
            }
        }
        if (ProcIT || ProcITasMainMenu)
        {
            DistortionWave1 += 5f * Time.deltaTime;
        }
        // The wave moves at 5 units per second from -10 to 47, so a cycle takes about 11.4 s. Each
        // wrap rolls new offsets, up to 0.0175 on x and z and 0.00875 on y.
        if (DistortionWave1 > 47)
        {
            DistortionWave1 = -10;
            for (int I = 0; I < LocaPosStart.Length; I++)
            {
                LocaPosDistr[I] = new Vector3(UnityEngine.Random.Range(-0.0025f, 0.0025f), UnityEngine.Random.Range(-0.00125f, 0.00125f), UnityEngine.Random.Range(-0.0025f, 0.0025f)) * 7;
            }
        }

        if (ProcIT || ProcITasMainMenu)
        {
            for (int I = 0; I < Childs.Length; I++)
            {
                if (Childs[I] != null && Childs[I].parent == this.transform)
                {
                    // Each child responds only while the wave is within 5 of its index. For
                    // example, with the wave at 3, child 5 gets an argument of 0.3π.
                    float Value1 = H_math.RADsin(Mathf.Clamp(5f - Mathf.Abs(DistortionWave1 - I), 0f, 5f) * 0.1f * H_math.PI);

                    Childs[I].localRotation = Quaternion.Euler(-90 + Value1 * 5f, 0f - Value1 * 5f, 0f + Value1 * 5f);

                    Childs[I].localPosition = LocaPosStart[I] + LocaPosDistr[I] * Value1;
                }
            }
        }

    }
}
