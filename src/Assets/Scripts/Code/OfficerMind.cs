/*
 * After each particle update, rewrites every particle's remaining lifetime based on camera yaw.
 * The first PercentHP share of particles cycles through seven values built from the yaw, Rotation
 * and the shared static angle offsets; the remaining particles get 2.
 */
using UnityEngine;

public class PFX_Officers : MonoBehaviour
{
    int Rotation = 9;
    ParticleSystem MyPFX;
    ParticleSystem MyPFX_shoot;
    ParticleSystem.Particle[] p;
    public float PercentHP = 1.0f;
    int[] angleOut = new int[7];
    static Color ShootColor = new Color(0.83f, 0.89f, 1.0f);
    public static int[] angle = new int[7];
    
    // Use this for initialization
    void Start()
    {
        MyPFX = GetComponent<ParticleSystem>();
    }

	void LateUpdate () 
    {
        // The buffer is kept one slot longer than the live count and is reallocated whenever that
        // count changes.
        if (p==null ||(p.Length != (MyPFX.particleCount + 1)))
        {
            p = new ParticleSystem.Particle[MyPFX.particleCount + 1];
        }
        
		// Turns yaw into 36 ten-degree steps counted backward: yaw 90 gives 36 - 9 = 27.
		int rot = (int)(36f -  Auto_camera.singletone.MainCamera.transform.rotation.eulerAngles.y / 10f);
        for (int i = 0; i < 7; i++)
        {
            // The value is wrapped into 0 to 35, then shifted to 5 to 40. For example, 27 + 9 with
            // offset 0 gives 0, which becomes 5.
            angleOut[i] = (rot + Rotation + angle[i]) % 36;
            
            if (angleOut[i] < 0)
            {
                angleOut[i] += 36;
            }
            angleOut[i]+=5;
        }
        int ind=0;
		var cnt=MyPFX.GetParticles(p);
        for (; ind < ((cnt) * PercentHP); ind++)
        {
            p[ind].remainingLifetime = angleOut[ind%7];
        }
        for (; ind >= (cnt) * PercentHP && ind < cnt; ind++)
        {
            p[ind].remainingLifetime = 2;
        }
        MyPFX.SetParticles(p, cnt);
	}
}
